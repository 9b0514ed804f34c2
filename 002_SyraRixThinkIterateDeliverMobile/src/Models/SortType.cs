namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum SortType
    {
        Recent,
        Popular,
        LastActivity = Recent
    }
}
