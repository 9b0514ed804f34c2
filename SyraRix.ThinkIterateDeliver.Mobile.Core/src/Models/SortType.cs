/*
 * Two sort values; LastActivity and Descendant equal Recent (0), and Ascendant equals Popular (1).
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum SortType
    {
        Recent,
        Popular,
        LastActivity = Recent,
        // names 003 uses
        Ascendant = Popular, Descendant = Recent
    }
}
