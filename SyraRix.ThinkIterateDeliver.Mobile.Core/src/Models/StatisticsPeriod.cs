/*
 * Reporting periods take 0–4; the appended names alias them, except All, which takes 5.
 */
namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public enum StatisticsPeriod
    {
        Yesterday,
        Last7Days,
        Last30Days,
        Last365Days,
        CustomPeriod,
        // names 003 uses
        Custom = CustomPeriod, LastSevenDays = Last7Days, LastThirtyDays = Last30Days, LastYear = Last365Days, All = 5
    }
}
