/*
 * Sort order, with Ascending as the zero default.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }
}
