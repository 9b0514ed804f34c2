/*
 * Searches the users of one challenge who can be mentioned, through a GET to UserProfile/mentions
 * with the challenge id, the search text and a result count. Like the hashtag search, it calls out
 * only when online and the app service is reachable. It returns an empty list rather than null
 * when offline, on a null answer or on any exception.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Mentions;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    /// <summary>
    /// Users of a challenge that can be @-mentioned, matched by name.
    /// </summary>
    public class MentionsService : IMentionsService
    {
        private readonly IAppService _appService;
        private readonly IConnectivityService _connectivityService;

        public MentionsService(IAppService appService, IConnectivityService connectivityService)
        {
            _appService = appService;
            _connectivityService = connectivityService;
        }

        public async Task<List<UserProfileShortModel>> GetMentions(string challengeId, string searchKey, int take = 4)
        {
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                try
                {
                    // All values travel as strings: a null search key becomes empty, and take, 4
                    // by default, is sent as its decimal text.
                    var parameters = new Dictionary<string, string>
                    {
                        { "challengeId", challengeId },
                        { "searchQuery", searchKey ?? string.Empty },
                        { "take", take.ToString() }
                    };
                    var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<List<UserProfileShortModel>>(
                        "UserProfile/mentions", HttpMethod.Get, parameters);
                    if (result != null)
                        return result;
                }
                catch (Exception ex)
                {
                    // The exception is logged by message and swallowed.
                    Logger.LogError(ex.Message);
                }
            }

            return new List<UserProfileShortModel>();
        }
    }
}
