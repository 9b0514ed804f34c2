/*
 * Declares asynchronous add, update and delete of a ChallengeSuggestionCover, plus two operations
 * on the covers of a challenge given by string id.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public interface IChallengeSuggestionCoverService
    {
        Task AddNewItemAsync(ChallengeSuggestionCover item);

        Task UpdateItemAsync(ChallengeSuggestionCover item);

        Task DeleteItemAsync(ChallengeSuggestionCover item);

        Task LoadCoversForChallengeItems(string challengeId);

        Task GetUnprocessedSuggestionsCoversForChallenge(string challengeId);
    }
}
