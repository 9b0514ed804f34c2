/*
 * Looks up hashtags for a search text through a GET to HashTag/search on the app service client.
 * The call is made only when the device is online and the app service passes its reachability
 * check. Being offline, a null answer or any exception all yield an empty list, so callers never
 * receive null.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    /// <summary>
    /// Existing #hashtags of the tenant whose name matches what the user types.
    /// </summary>
    public class HashTagsService : IHashTagsService
    {
        private readonly IAppService _appService;
        private readonly IConnectivityService _connectivityService;

        public HashTagsService(IAppService appService, IConnectivityService connectivityService)
        {
            _appService = appService;
            _connectivityService = connectivityService;
        }

        public async Task<List<HashTagModel>> GetHashTags(string searchKey)
        {
            // The reachability probe is awaited only after IsConnectedToInternet is true.
            if (_connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable())
            {
                try
                {
                    var parameters = new Dictionary<string, string> { { "searchQuery", searchKey ?? string.Empty } };
                    var result = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<List<HashTagModel>>(
                        "HashTag/search", HttpMethod.Get, parameters);
                    if (result != null)
                        return result;
                }
                catch (Exception ex)
                {
                    // Only the message is logged. The exception is swallowed and the empty list
                    // below is returned.
                    Logger.LogError(ex.Message);
                }
            }

            return new List<HashTagModel>();
        }
    }
}
