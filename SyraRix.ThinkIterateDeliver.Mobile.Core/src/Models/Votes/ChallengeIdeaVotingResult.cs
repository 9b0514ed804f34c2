using Newtonsoft.Json;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes
{
    /// <summary>
    /// Summary votes and votes per user for idea
    /// </summary>
    public class ChallengeIdeaVotingResult: SyncModel
    {
        public ChallengeIdeaVotingResult()
        {
            VotingResults = new List<ChallengeIdeaVote>();
            UserVote = new List<ChallengeIdeaVote>();
        }

        public ChallengeIdeaVotingStatistics VotingStatistics { get; set; }

        /// <summary>
        /// If current user has any vote for this idea
        /// </summary>
        public bool UserVoted { get; set; }

        /// <summary>
        /// All votes for this idea
        /// </summary>
        public List<ChallengeIdeaVote> VotingResults { get; set; }

        /// <summary>
        /// All user votes per criteria
        /// For current user only
        /// </summary>
        public List<ChallengeIdeaVote> UserVote { get; set; }
    }
}
