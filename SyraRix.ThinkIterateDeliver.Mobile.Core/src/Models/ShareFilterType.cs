/*
 * Share filters from None (0) to External (6).
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum ShareFilterType
    {
        None = 0,
        All,
        ImCreated,
        ImResponsible,
        ImContributor,
        Internal,
        External
    }
}
