/*
 * Holds user activity statistics for one challenge over a date range and exposes them through the
 * UserActivityBase overrides. Code that works on the base type can read counts, contributions and
 * the statistic list without knowing how they are grouped. The identifier is derived, not stored.
 */
using System;
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models
{
    public class UserActivityByChallengeStatistics : UserActivityBase
    {
        /// <summary>
        /// Creates the list and all four phase duration entries up front, so a fresh instance has
        /// no null members before data is filled in.
        /// </summary>
        public UserActivityByChallengeStatistics()
        {
            UserActivityModels = new List<long>();

            ChallengePhasesModel = new ChallengePhasesModel()
            {
                ExperimentPhase = new PhaseDurationModel(),
                LearnPhase = new PhaseDurationModel(),
                IdeatePhase = new PhaseDurationModel(),
                VotePhase = new PhaseDurationModel(),
            };
        }

        public string ChallengeId { get; set; }

        public string ChallengeName { get; set; }

        public ChallengePhasesModel ChallengePhasesModel { get; set; }

        public List<long> UserActivityModels { get; set; }

        public long TotalUsersCount { get; set; }

        public long ActiveUsersCount { get; set; }

        public override string Id
        {
            // Built from the range start, the range end and ChallengeId on each read. The empty
            // setter discards any assigned value, so Id changes whenever either date or
            // ChallengeId changes.
            get => StatisticsPeriodExtenstions.GenerateUniqueId(DateRangeStartDate, DateRangeEndDate, ChallengeId);
            set { }
        }

        public double UserContributions { get; set; }

        public long TotalContributions { get; set; }

        public override long WrappedTotalUsersCount => TotalUsersCount;

        public override long WrappedActiveUsersCount => ActiveUsersCount;

        public override double WrappedContributionPerType => UserContributions;

        public override long WrappedTotalContributions => TotalContributions;

        public override UserActivityType Type => UserActivityType.ByChallenge;

        public override List<long> WrappedStatisticList => UserActivityModels;

        public DateTime? ClosedDate { get; set; }
    }
}
