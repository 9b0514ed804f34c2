/*
 * Finds covers for a challenge's ideas that are still marked with the "<processing>" Url in the
 * local store, and pulls only those covers from the server. The method returns nothing; its effect
 * is a refreshed local cover table. A cover is matched to its idea by sharing the idea's Id. The
 * idea ids come from the local idea table, so only ideas already stored locally are considered.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public class ChallengeIdeaCoverService : IChallengeIdeaCoverService
    {
        /// <summary>
        /// The largest id list passed to one Contains query; longer lists are split into pages of
        /// this size.
        /// </summary>
        private const int MaxContainsCount = 50;

        private readonly IAppService _appService;
        private readonly IConnectivityService _connectivityService;
        private readonly IRefreshDataService _refreshDataService;

        private readonly IGenericSyncRepository<ChallengeIdeaCover> _challengeIdeaCoverRepository;
        private readonly IGenericSyncRepository<ChallengeIdea> _challengeIdeaRepository;
        public ChallengeIdeaCoverService(
            IAppService appService,
            IConnectivityService connectivityService,
            IRefreshDataService refreshDataService)
        {
            _appService = appService;
            _connectivityService = connectivityService;
            _refreshDataService = refreshDataService;
            _challengeIdeaCoverRepository = _appService.GetSyncTable<ChallengeIdeaCover>();
            _challengeIdeaRepository = _appService.GetSyncTable<ChallengeIdea>();
        }

        public async Task GetUnprocessedIdeasCoversForChallenge(string challengeId)
        {
            var challengeIdeasIds = await _challengeIdeaRepository
                .Where(x => x.ChallengeId == challengeId)
                .Select(x => x.Id)
                .ToListAsync();

            var unprocessedIdeasCoversId = new List<string>();

            if (challengeIdeasIds.Count > 0)
            {
                // Fewer than 50 ids go into a single query, while 50 or more take the paged path.
                if (challengeIdeasIds.Count < MaxContainsCount)
                {
                    unprocessedIdeasCoversId = await _challengeIdeaCoverRepository
                        .Where(x => x.Url == "<processing>" && challengeIdeasIds.Contains(x.Id))
                        .Select(x => x.Id)
                        .ToListAsync();
                }
                else
                {

                    // For example, 120 ids give 120 / 50 + 1 = 3 pages of 50, 50 and 20. 100 ids
                    // also give 3 pages, and the third one is empty.
                    int requestNeeded = challengeIdeasIds.Count / MaxContainsCount + 1;
                    for (var i = 0; i < requestNeeded; i++)
                    {
                        var pagginatedList = challengeIdeasIds.Skip(i * MaxContainsCount).Take(MaxContainsCount).ToList();

                        // An empty page gets a placeholder id, so the Contains list passed to the
                        // query is never empty.
                        if (!pagginatedList.Any())
                        {
                            pagginatedList.Add("invalid_id");
                        }

                        var unprocessedIdeasCoversIdChunk = await _challengeIdeaCoverRepository
                            .Where(x => x.Url == "<processing>" && pagginatedList.Contains(x.Id))
                            .Select(x => x.Id)
                            .ToListAsync();

                        unprocessedIdeasCoversId.AddRange(unprocessedIdeasCoversIdChunk);
                    }
                }


                // The server pull runs only when at least one local cover is still processing, and
                // it is filtered to exactly those ids.
                if (unprocessedIdeasCoversId != null && unprocessedIdeasCoversId.Count > 0)
                {
                    await _challengeIdeaCoverRepository.PullFromServer(
                        x => unprocessedIdeasCoversId.Contains(x.Id),
                        syncServerMigrationsOnly: true);
                }
            }
        }
    }
}
