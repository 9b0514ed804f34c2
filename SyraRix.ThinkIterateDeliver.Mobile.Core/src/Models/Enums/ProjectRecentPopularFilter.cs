namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{

    /// <summary>
    /// Enum that shows filters in recent/popular dropdowns.
    /// </summary>
    public enum ProjectRecentPopularFilter
    {
        MostRecent,
        MostPopular,
        // names 003 uses
        Recent = MostRecent
    }
}
