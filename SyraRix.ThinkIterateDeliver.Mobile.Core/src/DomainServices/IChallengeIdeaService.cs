/*
 * Declares asynchronous idea operations for a challenge: a sorted, paged list filtered by
 * sub-stage and phase, lookup of one idea, and add, delete and update.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Idea;
using System;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IChallengeIdeaService
    {
        /// <summary>
        /// startOn and takeCount page the list; with the defaults it returns items 0 to 9.
        /// </summary>
        Task<VirtualizationResult<IdeaExtendedDetails>> GetItemsAsync(
            Guid challengeId,
            Guid subStageId,
            ProjectRecentPopularFilter sortType,
            ChallengePhases phases,
            int startOn = 0,
            int takeCount = 10);
        /// <summary>
        /// When subStageId is not given it is default(Guid), which is Guid.Empty.
        /// </summary>
        Task<IdeaExtendedDetails> GetItemAsync(Guid ideaId, ChallengePhases challengePhase, Guid subStageId = default);
        /// <summary>
        /// Takes an IdeaModel but returns the IdeaExtendedDetails form.
        /// </summary>
        Task<IdeaExtendedDetails> AddNewItemAsync(IdeaModel item);
        Task DeleteItemAsync(Guid id);
        Task<IdeaExtendedDetails> UpdateItemAsync(IdeaExtendedDetails idea);
    }
}
