/*
 * Per-user activity statistics for a date range, exposed through the UserActivityBase overrides
 * with Type ByUser.
 */
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using static SyraRix.ThinkIterateDeliver.Mobile.Core.Models.UserActivityType;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class UserActivityByUserStatistics : UserActivityBase
    {
        public UserActivityByUserStatistics()
        {
            UserActivityUserStatistic = new List<long>();
        }

        public List<long> UserActivityUserStatistic { get; set; }

        public long AverageContributionsPerDay { get; set; }

        /// <summary>
        /// Derived from the range dates and UserId on each read; the setter discards values.
        /// </summary>
        public override string Id { get => StatisticsPeriodExtenstions.GenerateUniqueId(DateRangeStartDate, DateRangeEndDate, UserId); set { } }

        public long TotalContributions { get; set; }

        /// <summary>
        /// A single user has no user totals, so both user counts report zero to the base.
        /// </summary>
        public override long WrappedTotalUsersCount => 0;

        public override long WrappedActiveUsersCount => 0;

        /// <summary>
        /// The long daily average widens to double here, so any fractional part is already gone.
        /// </summary>
        public override double WrappedContributionPerType => AverageContributionsPerDay;

        public override long WrappedTotalContributions => TotalContributions;

        public override UserActivityType Type => UserActivityType.ByUser;

        public string UserId { get; set; }

        public override List<long> WrappedStatisticList => UserActivityUserStatistic;
    }
}
