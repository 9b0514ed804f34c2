/*
 * Project status filters from None (0) to Closed (4); Default is None and Create is 5.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum ProjectStatusFilter : short
    {
        None = 0,
        Active,
        Urgent,
        OnHold,
        Closed,
        Default = None,
        // names 003 uses
        Create = 5
    }
}
