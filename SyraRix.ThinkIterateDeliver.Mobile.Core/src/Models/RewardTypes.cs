/*
 * Reward kinds; Unknown is another name for None (0).
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum RewardTypes : long
    {
        None = 0,
        Monetary = 1,
        Points,
        Unknown = None
    }
}
