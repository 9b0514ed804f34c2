/*
 * Team activity statistics: a list of long values, active, total and contribution counts, and an
 * average.
 */
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.UserActivity
{
    public class TeamStatisticsModel
    {
        public TeamStatisticsModel()
        {
            UserActivityTeamStatistic = new List<long>();
        }

        /// <summary>
        /// Starts as an empty list from the constructor.
        /// </summary>
        public List<long> UserActivityTeamStatistic { get; set; }

        public long ActiveUsersCount { get; set; }

        public long TotalUsersCount { get; set; }

        /// <summary>
        /// Average contributions per active user, 0 when either count is 0 or less, which avoids
        /// dividing by zero; 45 contributions and 9 active users give 5.0.
        /// </summary>
        public double UserContributions => TotalContributions <= 0 || ActiveUsersCount <= 0 ? 0 : (double)TotalContributions / ActiveUsersCount;

        public long TotalContributions { get; set; }
    }
}
