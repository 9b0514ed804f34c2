/*
 * Key result states numbered 1 to 3; the zero value has no name.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum DeliverKeyResultStatus : short
    {
        InProgress = 1,
        Draft = 2,
        Closed = 3
    }
}
