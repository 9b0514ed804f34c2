/*
 * Names two directions of a collection change: Increase, which is 0, and Decrease, which is 1.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Misc
{
    public enum CollectionChangedDirection
    {
        Increase,
        Decrease
    }
}
