/*
 * Pairs a team's string id with its name. It has no behaviour.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class TeamsForAnalytics
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
