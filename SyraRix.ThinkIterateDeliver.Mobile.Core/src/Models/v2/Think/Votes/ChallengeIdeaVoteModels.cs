/*
 * Vote payload types: a single criterion vote, the votes for one idea and sub-stage, a voting
 * reset request for one user, and a request to view results.
 */
using Newtonsoft.Json;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Votes
{
    public class IdeaVoteModel
    {
        private const double MAX_VOTE = 5;
        
        public Guid VotingCriteriaId { get; set; }

        public string VotingCriteriaName { get; set; }

        public double Vote { get; set; }
    }

    public class IdeaVotePerStageModel
    {
        /// <summary>
        /// Votes starts empty so criteria can be appended directly.
        /// </summary>
        public IdeaVotePerStageModel()
        {
            Votes = new List<IdeaVoteModel>();
        }

        public Guid IdeaId { get; set; }

        public Guid SubStageId { get; set; }

        public byte[] RowVersion { get; set; }

        public List<IdeaVoteModel> Votes { get; set; }
    }

    /// <summary>
    /// Names one user's voting in one sub-stage of a challenge.
    /// </summary>
    public class ResetVotingModel
    {
        public Guid ChallengeId { get; set; }

        public Guid SubstageId { get; set; }

        public Guid UserId { get; set; }
    }

    public class ViewResultsModel
    {
        public Guid ChallengeId { get; set; }

        public Guid SubStageId { get; set; }

        public byte[] RowVersion { get; set; }
    }
}
