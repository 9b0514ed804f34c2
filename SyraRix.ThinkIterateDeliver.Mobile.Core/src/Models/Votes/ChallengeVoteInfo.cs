/*
 * Voting setup and progress for a challenge. It extends the voted and maximum idea counts with
 * total ideas, voting type, a completion flag, a row version and the criteria list, which starts
 * empty.
 */
using System.Collections.Generic;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes
{
    public class ChallengeVoteInfo : VotedIdeasCountModel
    {
        public int IdeasCount { get; set; }
        public VotingTypes VotingType { get; set; }
        public bool VotingCompleted { get; set; }
        public byte[] RowVersion { get; set; }

        public List<ChallengeVotingCriteria> VotingCriterias { get; set; } = new List<ChallengeVotingCriteria>();
    }
}
