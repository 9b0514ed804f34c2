/*
 * Reads, creates, edits and deletes a challenge's Learn-phase suggestions through the app
 * service's API client, using routes that start with Suggestion. Each method checks connectivity
 * first. When offline it skips the API and returns an empty page, a blank suggestion, null, or
 * nothing. The read methods never return null. The write methods return null when offline, and
 * AddNewItemAsync also returns null when the server replies with nothing.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Common;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.DraftIdeas;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Enums;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Filters;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Think.Suggestion;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.v2.Think.Suggestion;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    /// <summary>
    /// Suggestions are the posts of a challenge's Learn phase (ideas: ChallengeIdeaService).
    /// </summary>
    public class ChallengeSuggestionService : IChallengeSuggestionService
    {
        private readonly IAppService _appService;
        private readonly IConnectivityService _connectivityService;

        public ChallengeSuggestionService(IAppService appService, IConnectivityService connectivityService)
        {
            _appService = appService;
            _connectivityService = connectivityService;
        }

        public async Task<VirtualizationResult<SuggestionDetails>> GetItemsAsync(
            Guid challengeId,
            ProjectRecentPopularFilter sortType,
            int startOn = 0,
            int takeCount = 10)
        {
            // Online means the app service passed the reachability check and the device reports
            // internet. The reachability check is awaited first, so it runs even when the device
            // is offline.
            var isConnected = await _connectivityService.IsAppServiceReachable() && _connectivityService.IsConnectedToInternet;

            // Starts as an empty page with a non-null Items list, so callers can still iterate it
            // when offline or when the server returns null.
            var suggestions = new VirtualizationResult<SuggestionDetails> { Items = new List<SuggestionDetails>() };

            if (isConnected)
            {
                // Skip and Take come straight from startOn and takeCount, so startOn is an item
                // offset, not a page number. For example, startOn 20 with takeCount 10 asks for
                // items 21 to 30.
                var model = new ChallengePostFilterModel
                {
                    RecentPopularFilter = sortType,
                    Take = takeCount,
                    Skip = startOn
                };

                var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<ChallengePostFilterModel, VirtualizationResult<SuggestionDetails>>(
                    $"Suggestion/{challengeId}/learn", model, HttpMethod.Post);
                if (result != null)
                    suggestions = result;
            }

            return suggestions;
        }

        public async Task<SuggestionDetails> GetSuggestionAsync(Guid suggestionId)
        {
            var isConnected = await _connectivityService.IsAppServiceReachable() && _connectivityService.IsConnectedToInternet;

            // This blank suggestion is what comes back when offline, on a null reply or on an
            // error, so this method never returns null.
            var suggestion = new SuggestionDetails();

            if (isConnected)
            {
                try
                {
                    var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<SuggestionDetails>(
                        $"Suggestion/{suggestionId}/learn", HttpMethod.Get);
                    if (result != null)
                        suggestion = result;
                }
                catch (Exception ex)
                {
                    // Not-found is recognised only by this exact text in the exception message. In
                    // that case the blank suggestion is marked deleted, so the caller can tell a
                    // removed suggestion from a failed load. Any other error leaves IsDeleted
                    // unset.
                    if (ex.Message.Contains("The request could not be completed.  (Not Found)"))
                    {
                        suggestion.IsDeleted = true;
                    }

                    Logger.LogError(ex.Message);
                }
            }

            return suggestion;
        }

        public async Task<SuggestionDetails> AddNewItemAsync(SuggestionModel item)
        {
            // Only service reachability is checked here, not the device's internet flag.
            var isReachable = await _connectivityService.IsAppServiceReachable();
            if (isReachable)
            {
                var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<SuggestionModel, SuggestionDetails>(
                   "Suggestion", item, HttpMethod.Post);
                if (result != null)
                    return result;
            }

            return null;
        }

        public async Task DeleteItemAsync(SuggestionDetails item)
        {
            var isReachable = await _connectivityService.IsAppServiceReachable();
            if (isReachable)
            {
                // The id goes both in the route and as the body. The boolean reply is ignored,
                // errors from the call are not caught, and nothing happens when unreachable.
                await _appService.GetCorrespondingServiceClient().InvokeApiAsync<Guid, bool>($"Suggestion/delete/{item.Id}", item.Id, HttpMethod.Post);
            }
        }

        public async Task<SuggestionDetails> UpdateItemAsync(SuggestionDetails item)
        {
            // Reachability is checked only when the device reports internet, whereas GetItemsAsync
            // always awaits the reachability check.
            var isConnected = _connectivityService.IsConnectedToInternet
                                  ? await _connectivityService.IsAppServiceReachable()
                                  : false;

            if (isConnected)
            {
                try
                {
                    // The update model is rebuilt from the details. CoverUrl becomes ImgUrl, tags
                    // are sent as an empty list, Cover is sent as null, and RowVersion is carried
                    // over unchanged.
                    var model = new SuggestionModel
                    {
                        Id = item.Id,
                        ChallengeId = item.ChallengeId,
                        Description = item.Description,
                        Title = item.Title,
                        ImgUrl = item.CoverUrl,
                        Tags = new List<IdNamePairModel>(),
                        Cover = null,
                        RowVersion = item.RowVersion
                    };

                    return await _appService.GetCorrespondingServiceClient().InvokeApiAsync<SuggestionModel, SuggestionDetails>(
                       "Suggestion", model, HttpMethod.Put);
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed, so null from this method can mean offline,
                    // a failed update or a null reply.
                    Logger.LogError(ex.Message);
                }
            }

            return null;
        }
    }
}
