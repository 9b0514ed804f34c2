/*
 * Platform stages from None (0) to Deliver (3), stored as short.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.LiveChat
{
    public enum PlatformStage : short
    {
        None = 0,
        Ideate,
        Iterate,
        Deliver
    }
}
