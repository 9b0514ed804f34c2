using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    /// <summary>
    /// Covers of a challenge's suggestions, kept in the synced table ChallengeSuggestionCover (a
    /// cover has the id of its suggestion). Suggestions themselves are not cached locally, so the
    /// server picks a challenge's covers by the challengeId parameter.
    /// </summary>
    public class ChallengeSuggestionCoverService : IChallengeSuggestionCoverService
    {
        private const int MaxContainsCount = 50;

        private readonly IAppService _appService;
        private readonly IConnectivityService _connectivityService;
        private readonly IGenericSyncRepository<ChallengeSuggestionCover> _challengeSuggestionCoverRepository;

        public ChallengeSuggestionCoverService(IAppService appService, IConnectivityService connectivityService)
        {
            _appService = appService;
            _connectivityService = connectivityService;
            _challengeSuggestionCoverRepository = _appService.GetSyncTable<ChallengeSuggestionCover>();
        }

        public async Task AddNewItemAsync(ChallengeSuggestionCover item)
        {
            await _challengeSuggestionCoverRepository.Insert(item);
            await PushChangesAsync();
        }

        public async Task UpdateItemAsync(ChallengeSuggestionCover item)
        {
            await _challengeSuggestionCoverRepository.Update(item);
            await PushChangesAsync();
        }

        public async Task DeleteItemAsync(ChallengeSuggestionCover item)
        {
            await _challengeSuggestionCoverRepository.Delete(item);
            await PushChangesAsync();
        }

        public async Task LoadCoversForChallengeItems(string challengeId)
        {
            if (_connectivityService.IsConnectedToInternet)
            {
                await _challengeSuggestionCoverRepository.PullFromServer(ChallengeParameters(challengeId));
            }
        }

        public async Task GetUnprocessedSuggestionsCoversForChallenge(string challengeId)
        {
            var unprocessedCoversIds = await _challengeSuggestionCoverRepository
                .Where(x => x.Url == Consts.ImageProcessingResponseUrl)
                .Select(x => x.Id)
                .ToListAsync();

            for (var i = 0; i * MaxContainsCount < unprocessedCoversIds.Count; i++)
            {
                var chunk = unprocessedCoversIds.Skip(i * MaxContainsCount).Take(MaxContainsCount).ToList();

                await _challengeSuggestionCoverRepository.PullFromServer(
                    x => chunk.Contains(x.Id),
                    parameters: ChallengeParameters(challengeId),
                    syncServerMigrationsOnly: true);
            }
        }

        private static Dictionary<string, string> ChallengeParameters(string challengeId)
        {
            return new Dictionary<string, string> { { "challengeId", challengeId } };
        }

        private async Task PushChangesAsync()
        {
            if (_connectivityService.IsConnectedToInternet)
            {
                await _appService.PushOfflineCacheAsync();
            }
        }
    }
}
