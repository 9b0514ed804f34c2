/*
 * Whether a challenge is on hold, and if so, whether it was set automatically or manually.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum ChallengeOnHoldStatuses
    {
        None = 0,
        Automatically,
        Manually
    }
}
