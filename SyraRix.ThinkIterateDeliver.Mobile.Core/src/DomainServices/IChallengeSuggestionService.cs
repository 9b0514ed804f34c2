/*
 * Declares asynchronous suggestion operations for a challenge: a sorted, paged list, lookup of one
 * suggestion by id, and add, delete and update.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Suggestion;
using System;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IChallengeSuggestionService
    {
        /// <summary>
        /// startOn and takeCount page the list and default to the first 10 items.
        /// </summary>
        Task<VirtualizationResult<SuggestionDetails>> GetItemsAsync(
            Guid challengeId,
            ProjectRecentPopularFilter sortType,
            int startOn = 0,
            int takeCount = 10);

        Task<SuggestionDetails> GetSuggestionAsync(Guid suggestionId);
        /// <summary>
        /// Takes a SuggestionModel and returns the SuggestionDetails form.
        /// </summary>
        Task<SuggestionDetails> AddNewItemAsync(SuggestionModel item);
        /// <summary>
        /// Delete takes the whole SuggestionDetails rather than an id.
        /// </summary>
        Task DeleteItemAsync(SuggestionDetails item);
        Task<SuggestionDetails> UpdateItemAsync(SuggestionDetails item);
    }
}
