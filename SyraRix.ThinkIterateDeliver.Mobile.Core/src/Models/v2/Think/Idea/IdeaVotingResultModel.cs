/*
 * Idea voting outcome: statistics, whether the user voted, all votes, and the user's own votes.
 * Both lists start empty, while VotingStatistics stays null until set.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Votes;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea
{
    public class IdeaVotingResultModel
    {
        public IdeaVotingResultModel()
        {
            VotingResults = new List<IdeaVoteModel>();
            UserVote = new List<IdeaVoteModel>();
        }

        public IdeaVotingStatistics VotingStatistics { get; set; }

        public bool UserVoted { get; set; }

        public List<IdeaVoteModel> VotingResults { get; set; }

        public List<IdeaVoteModel> UserVote { get; set; }
    }

    /// <summary>
    /// Number of votes for an idea and their average value.
    /// </summary>
    public class IdeaVotingStatistics
    {
        public int IdeaVotesCount { get; set; }
        public double AverageVotesValue { get; set; }
    }
}
