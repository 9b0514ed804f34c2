/*
 * Open innovation scopes from None (0) to Full (3).
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum OpenInnovationTypes : short
    {
        None = 0,
        Internal = 1,
        External = 2,
        Full = 3
    }
}
