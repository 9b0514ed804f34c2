/*
 * Overall statistics plus a list of long user activity values that starts empty.
 */
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard
{
    public class OverallStatisticsModel : BasicOverallStatisticsModel
    {
        public OverallStatisticsModel()
        {
            UserActivityStatistic = new List<long>();
        }

        public List<long> UserActivityStatistic { get; set; }
    }
}
