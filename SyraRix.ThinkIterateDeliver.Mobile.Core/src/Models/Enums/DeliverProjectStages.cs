/*
 * Deliver project stages from None (0) to Completed (3), then Version1 at 4 and Version2 at 5.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum DeliverProjectStages : short
    {
        None = 0,
        Open,
        InProgress,
        Completed,
        // names 003 uses
        Version1 = 4, Version2
    }
}
