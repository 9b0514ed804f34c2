/*
 * List state filters: All 0, Urgent 1 and OnHold 2.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum StateFilterType
    {
        All = 0,
        Urgent,
        OnHold
    }
}
