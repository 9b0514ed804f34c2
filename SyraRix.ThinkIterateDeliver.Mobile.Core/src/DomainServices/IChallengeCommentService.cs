/*
 * Declares asynchronous comment operations on an idea or suggestion, scoped by ChallengePhases:
 * paged first-level comments, paged subcomments under a parent, and add, delete and update.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Comments;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using System;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IChallengeCommentService
    {
        /// <summary>
        /// startOn and takeCount page the result and default to items 0 to 9; pullFromServerBefore
        /// defaults to false.
        /// </summary>
        Task<VirtualizationResult<GenericCommentDetails>> GetFirstLevelComments(ChallengePhases phase, string ideaOrSuggestionId, int startOn = 0, int takeCount = 10, bool pullFromServerBefore = false);
        Task<VirtualizationResult<GenericCommentDetails>> GetSubcommentsAsync(ChallengePhases phase, string parentId, int startOn = 0, int takeCount = 10, bool pullFromServerBefore = false);
        /// <summary>
        /// The new comment's id comes back as a Guid.
        /// </summary>
        Task<Guid> AddNewItemAsync(GenericCommentDetails item, ChallengePhases phase, string ideaOrSuggestionId);
        Task DeleteItemAsync(string commentId, ChallengePhases phase);
        Task UpdateItemAsync(GenericCommentDetails item, ChallengePhases phase);
    }
}
