/*
 * Iterate project stages from None (0) to Closed (3).
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum IterateProjectStages : short
    {
        None = 0,
        Open,
        InProgress,
        Closed
    }
}
