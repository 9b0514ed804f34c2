/*
 * Project relation filters numbered 0 to 3, with None as zero.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum RelatedToFilter
    {
        None = 0,
        Created,
        ResponsibleFor,
        SharedWith
    }
}
