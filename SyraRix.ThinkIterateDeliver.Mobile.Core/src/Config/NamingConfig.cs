/*
 * Shapes for per-tenant stage naming that arrive inside TenantConfiguration; PlatformStage is
 * stored as a short, with None as zero.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Config
{
    public class NamingConfig
    {
        public short Id { get; set; }

        public PlatformStage PlatformStage { get; set; }

        public short OrderNumber { get; set; }

        public string Name { get; set; }

        public PlatformStage? ParentPlatformStage { get; set; }
    }

    public enum PlatformStage : short
    {
        None = 0,
        Ideate = 1,
        Iterate = 2,
        Deliver = 3
    }
}
