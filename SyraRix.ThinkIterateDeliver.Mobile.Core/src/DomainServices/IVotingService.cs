/*
 * Declares idea voting within a challenge sub-stage: submitting and clearing votes, completing
 * voting, and reading voting info and voter counts.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Votes;
using System.Collections.Generic;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Votes;
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IVotingService
    {
        Task<bool> SubmitVotes(IdeaExtendedDetails idea, List<IdeaVoteModel> votes);
        /// <summary>
        /// CompleteVoting takes subStageId as a string, unlike the Guid used by the other members,
        /// and also takes a rowVersion byte array.
        /// </summary>
        Task CompleteVoting(string subStageId, Guid challengeId, byte[] rowVersion);
        Task<bool> ClearVotes(Guid ideaId, Guid subStageId);
        Task<ChallengeVoteInfo> GetVotingInfo(Guid challengeId, Guid subStageId);
        Task<VotersCountModel> GetVotersCount(Guid challengeId, Guid subStageId);
    }
}
