/*
 * Start and end of one challenge stage with its voting criteria. The criteria list starts empty,
 * and either date may be null.
 */
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Challenge
{
    public class ChallengePhaseDurationModel
    {
        public ChallengePhaseDurationModel()
        {
            VotingCriterias = new List<ChallengeVotingCriteria>();
        }

        public Guid Id { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int StageId { get; set; }
        public List<ChallengeVotingCriteria> VotingCriterias { get; set; }
    }
}
