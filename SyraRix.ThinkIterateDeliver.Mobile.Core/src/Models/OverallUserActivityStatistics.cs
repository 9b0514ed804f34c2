/*
 * Fills the UserActivityBase contract for the Overall type, with each wrapped member passing
 * straight through to its own property. The statistic list starts empty rather than null.
 */
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class OverallUserActivityStatistics : UserActivityBase
    {
        public OverallUserActivityStatistics()
        {
            UserActivityStatistic = new List<long>();
        }

        public List<long> UserActivityStatistic { get; set; }

        public long ActiveUsersCount { get; set; }

        public long TotalUsersCount { get; set; }

        /// <summary>
        /// Worked example: 30 contributions over 4 active users gives 7.5. A count of zero or below
        /// on either side returns 0 rather than dividing.
        /// </summary>
        public double UserContributions => TotalContributions <= 0 || ActiveUsersCount <= 0
            ? 0
            : (double)TotalContributions / ActiveUsersCount;

        public long TotalContributions { get; set; }

        public override long WrappedTotalUsersCount => TotalUsersCount;

        public override long WrappedActiveUsersCount => ActiveUsersCount;

        public override double WrappedContributionPerType => UserContributions;

        public override long WrappedTotalContributions => TotalContributions;
        
        public override UserActivityType Type => UserActivityType.Overall;

        public override List<long> WrappedStatisticList => UserActivityStatistic;
    }
}
