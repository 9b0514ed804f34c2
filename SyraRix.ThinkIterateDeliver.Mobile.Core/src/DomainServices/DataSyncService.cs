using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Deliver;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    /// <summary>
    /// Brings the offline cache up to date: pushes pending local changes, then pulls the synced
    /// tables that are read locally only (deliver projects and their covers, top contributors).
    /// Progress and the outcome are reported through InitialSyncState.
    /// </summary>
    public class DataSyncService : IDataSyncService
    {
        private readonly IAppService _appService;
        private readonly IConnectivityService _connectivityService;
        private readonly ISecureStorageService _secureStorage;
        private readonly InitialSyncState _initialSyncState;

        public DataSyncService(IAppService appService, IConnectivityService connectivityService,
            ISecureStorageService secureStorage, InitialSyncState initialSyncState)
        {
            _appService = appService;
            _connectivityService = connectivityService;
            _secureStorage = secureStorage;
            _initialSyncState = initialSyncState;
        }

        /// <param name="isPullToRefresh">The user asked for it: the tables are read again in full
        /// rather than only their changes since the last pull.</param>
        public async Task SyncOfflineCacheAsync(bool isPullToRefresh = false, CancellationTokenSource cancellationTokenSource = null)
        {
            if (!_connectivityService.IsConnectedToInternet || !await _connectivityService.IsAppServiceReachable())
            {
                _initialSyncState.SyncFailed();
                return;
            }

            var operations = new List<Func<Task>>
            {
                () => _appService.PushOfflineCacheAsync(),
                () => _appService.GetSyncTable<DeliverProject>().PullFromServer(cancellationTokenSource, useFullRefresh: isPullToRefresh),
                () => _appService.GetSyncTable<DeliverProjectCover>().PullFromServer(cancellationTokenSource, useFullRefresh: isPullToRefresh),
                () => _appService.GetSyncTable<TopContributor>().PullFromServer(cancellationTokenSource, useFullRefresh: isPullToRefresh)
            };

            _initialSyncState.RefreshProgress();
            _initialSyncState.CountOfOperations = operations.Count;
            _initialSyncState.IsBusy = true;

            try
            {
                foreach (var operation in operations)
                {
                    await operation();
                    _initialSyncState.UpdateProgress();
                }

                _initialSyncState.LastRefreshTime = DateTime.Now;
                _secureStorage.IsFirstLoading = false;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                _initialSyncState.SyncFailed();
            }
        }
    }
}
