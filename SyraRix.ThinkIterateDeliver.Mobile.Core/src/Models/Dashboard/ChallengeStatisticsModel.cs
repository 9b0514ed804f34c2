/*
 * Per-challenge statistics: id and name, optional start, end and closed dates, phase durations, a
 * list of long activity values, and user and contribution counts. UserActivityModels starts as an
 * empty list.
 */
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard
{
    public class ChallengeStatisticsModel
    {
        public ChallengeStatisticsModel()
        {
            UserActivityModels = new List<long>();
        }

        public Guid ChallengeId { get; set; }

        public string ChallengeName { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public DateTime? ClosedDate { get; set; }

        public ChallengePhasesDurationModel ChallengePhasesModel { get; set; }

        public List<long> UserActivityModels { get; set; }

        public long ActiveUsersCount { get; set; }

        public long TotalUsersCount { get; set; }

        /// <summary>
        /// Same rule as BasicOverallStatisticsModel: total contributions divided by active users,
        /// else 0; e.g. 9 over 4 gives 2.25, and 9 over 0 gives 0 rather than dividing by zero.
        /// </summary>
        public double UserContributions
        {
            get
            {
                if (TotalContributions > 0 && ActiveUsersCount > 0)
                {
                    return (double)TotalContributions / ActiveUsersCount;

                }

                return 0;
            }

        }

        public long TotalContributions { get; set; }
    }
}
