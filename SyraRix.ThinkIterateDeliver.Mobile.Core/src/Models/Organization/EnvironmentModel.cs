/*
 * Named environment with three service addresses stored as plain strings.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization
{
    public class EnvironmentModel
    {
        public string Name { get; set; }
        public string TokenService { get; set; }
        public string MobileService { get; set; }
        public string RootApp { get; set; }
    }
}
