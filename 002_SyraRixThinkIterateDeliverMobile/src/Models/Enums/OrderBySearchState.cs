namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums
{
    public enum OrderBySearchState
    {
        Recent,
        Popular,
        Default = Recent
    }
}
