namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum StatisticsPeriod
    {
        Yesterday,
        Last7Days,
        Last30Days,
        Last365Days,
        CustomPeriod
    }
}
