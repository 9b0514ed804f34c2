/*
 * Per-team user activity statistics for a date range, mapped onto the UserActivityBase overrides
 * with Type ByTeam.
 */
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class UserActivityByTeamStatistics : UserActivityBase
    {
        public UserActivityByTeamStatistics()
        {
            UserActivityTeamStatistic = new List<long>();
        }

        /// <summary>
        /// Recomputed on each read from the range dates and GroupId, and the empty setter ignores
        /// assignments, including those made by deserialization.
        /// </summary>
        public override string Id { get => StatisticsPeriodExtenstions.GenerateUniqueId(DateRangeStartDate, DateRangeEndDate, GroupId); set { } }

        public List<long> UserActivityTeamStatistic { get; set; }

        public long ActiveUsersCount { get; set; }

        public long TotalUsersCount { get; set; }

        public string GroupId { get; set; }

        public double ContributionsPerUser { get; set; }

        public long TotalContributions { get; set; }

        public override long WrappedTotalUsersCount => TotalUsersCount;

        public override long WrappedActiveUsersCount => ActiveUsersCount;

        /// <summary>
        /// For teams, the base's per-type contribution value is the average number of contributions
        /// per user.
        /// </summary>
        public override double WrappedContributionPerType => ContributionsPerUser;

        public override long WrappedTotalContributions => TotalContributions;

        public override UserActivityType Type => UserActivityType.ByTeam;

        public override List<long> WrappedStatisticList => UserActivityTeamStatistic;
    }
}
