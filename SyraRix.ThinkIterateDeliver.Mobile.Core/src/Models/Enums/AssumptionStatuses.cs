/*
 * Assumption statuses numbered 1–5; Draft belongs to ideation, the rest to integration.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum AssumptionStatuses : short
    {
        // Ideation
        Draft = 1,
        // Integration
        InProgress = 2,
        Requested = 3,
        SuccessfullyClosed = 4,
        Closed = 5,
    }
}
