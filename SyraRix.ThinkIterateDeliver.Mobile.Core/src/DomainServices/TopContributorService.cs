/*
 * Supplies top-contributor lists from two sources. One is the local sync table, where the top
 * three by points are ranked in place. The other is the server's Dashboard/topcontributors API,
 * called only after both the internet and the app service are confirmed reachable. The online path
 * never throws: when offline, when the response is null or when an exception occurs, it returns an
 * empty list and logs any exception. The local path returns null on InvalidOperationException, so
 * its callers must tell null apart from an empty result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Dashboard;
using System.Net.Http;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public class TopContributorService : ITopContributorService
    {
        private readonly IConnectivityService _connectivityService;
        private readonly IGenericSyncRepository<TopContributor> _topContributorRepository;
        private readonly IAppService _appService;
  
        public TopContributorService(IAppService appService, IUserContext userContext, IConnectivityService connectivityService)
        {
            _topContributorRepository = appService.GetSyncTable<TopContributor>();
            _connectivityService = connectivityService;
            _appService = appService;
        }

        public async Task<IEnumerable<TopContributor>> GetTopContributors()
		{
            try
            {
                var place = 1;
                // Sorts descending by Points and keeps at most three rows, so fewer stored
                // contributors yield fewer entries.
                var topContributors = await this._topContributorRepository.Query().OrderByDescending(x => x.Points).Take(3).ToListAsync();
                foreach (var topContributor in topContributors)
                {
                    // Places follow the sorted order: points 50, 40, 30 become places 1, 2, 3.
                    topContributor.PlaceInTopContributorTable = place;
                    place++;
                }

                return topContributors;
            }
            catch (InvalidOperationException)
            {
                // Null, not an empty list, signals that the query failed.
                return null;
            }
        }

        public async Task<List<ContributorDetails>> GetTopContributorsAsync()
        {
            var contributors = new List<ContributorDetails>();

            try
            {
                var isConnected = this._connectivityService.IsConnectedToInternet;

                if (isConnected)
                {
                    // Reachability is only checked when a network connection exists, which avoids
                    // a pointless call while offline.
                    isConnected = await this._connectivityService.IsAppServiceReachable();
                }

                if (isConnected)
                {
                    var response = await _appService.GetCorrespondingServiceClient().InvokeApiAsync<List<ContributorDetails>>("Dashboard/topcontributors", HttpMethod.Get, null);

                    // A null response leaves the empty list in place, so callers always receive a
                    // list.
                    if (response != null)
                    {
                        contributors = response;
                    }
                }

                return contributors;
            }
            catch (Exception ex)
            {
                // Only the message is logged. The caller gets the list as it stood, which is empty
                // unless the failure came after the assignment.
                Logger.LogError(ex.Message);

                return contributors;
            }
        }
    }
}
