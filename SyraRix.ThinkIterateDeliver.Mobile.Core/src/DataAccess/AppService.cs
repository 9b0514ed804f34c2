/*
 * Sets up the app's offline sync for the current user. It builds a per-user SQLite database path,
 * initializes the mobile service client's sync context on that store, and hands out online and
 * sync repositories that share the same client. Initialization runs from the constructor and runs
 * again after PurgeOfflineCacheAsync deletes the database file. Store operation events from the
 * client are passed on through OnStoreOperationCompleted, and connectivity events push queued
 * local changes once the backend can be reached.
 */
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using System;
using System.IO;
using System.Threading.Tasks;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.LocalStore;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models;
using SyraRix.ThinkIterateDeliver.Mobile.Core.NativeServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using System.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess
{
    public class AppService : IAppService
    {
        /// <summary>
        /// Static, so every instance shares it; it holds the last path initialized, and a later
        /// instance for the same path skips setup.
        /// </summary>
        private static string _path;

        private string _basePath;
        private readonly IDevice _device;

        private readonly IMobileServiceClient _client;
        private readonly IConnectivityService _connectivity;
        private readonly IConfigurationManager _config;
        private readonly IUserContext _userContext;
        private readonly ISecureStorageService _secureStorage;
        private readonly IMobileServiceSyncHandler _syncHandler;
        private readonly bool _logRes;
        private readonly bool _logParam;
        private readonly IRefreshDataService _refreshDataService;
        private readonly IEncryptionKeyManager _encryptionPasswordManager;

        public event Action<StoreOperationCompletedEvent> OnStoreOperationCompleted;

        public AppService(IMobileServiceClient client, IConnectivityService connectivity, IConfigurationManager config,
            IUserContext userContext, ISecureStorageService secureStorage,
            IMobileServiceSyncHandler syncHandler, IRefreshDataService refreshDataService,
            IDefaultDbPathProvider defaultDbPathProvider, IEncryptionKeyManager encryptionPasswordManager, IDevice device)
        {
            _refreshDataService = refreshDataService;
            _encryptionPasswordManager = encryptionPasswordManager;
            _userContext = userContext;
            _config = config;
            _connectivity = connectivity;
            _client = client;
            _secureStorage = secureStorage;
            _syncHandler = syncHandler;
            _device = device;
            // The name is plain concatenation with no separators, so tenant key A, environment key
            // B and user id C give syncdbABC.db, one database per tenant, environment and user.
            _basePath = "syncdb" + userContext.TenantKey + _config.ServerContext.Current.EnvironmentKey + userContext.UID + ".db";

            var path = Path.Combine(defaultDbPathProvider.DefaultDbPath, _basePath);

            // Setup runs only when the sync context is not yet initialized and the path differs
            // from the shared one. Wait blocks the constructor until the store is ready, so
            // repositories handed out afterward see an initialized context.
            if (!_client.SyncContext.IsInitialized && path != _path)
            {
                _path = path;
                InitializeAsync().Wait();
            }

            // Only iOS and Android subscribe, each to a different connectivity event; on other
            // platforms nothing is pushed automatically on reconnect.
            if (_device.OS == OS.iOS)
            {
                _connectivity.ConnectionChangedEventHandler += IOSPushChangesIfExists;
            }
            if (_device.OS == OS.Android)
            {
                _connectivity.ConnectionTypeChangedEventHandler += AnrdoidPushChangesIfExists;
            }
        }

        public Task InitializeAsync()
        {
            var exists = File.Exists(_path);
            // Runs when the sync context is not initialized or when the file is gone, as after
            // DeleteDatabase; otherwise it returns a completed task.
            if (!_client.SyncContext.IsInitialized || !exists)
            {
                if (!exists)
                {
                    // A missing file means a new database, so the first-loading flag is raised and
                    // the key manager's previous key is cleared before the store is opened with
                    // it.
                    _secureStorage.IsFirstLoading = true;
                    _encryptionPasswordManager.ClearPreviousKey();
                }
                var store = new AppServiceSQLiteStore(_path, _encryptionPasswordManager, _logRes, _logParam);
                Logger.Log($"\nLocal db path: {_path}\n");

                // Tables must be defined on the store before it is handed to the sync context, so
                // both definitions come before InitializeAsync.
                store.DefineTable<CombinedStatistic>();

                store.DefineTable<TenantConfiguration>();
                return Task
                    .Run(async () =>
                    {
                        await _client.SyncContext.InitializeAsync(store, _syncHandler, StoreTrackingOptions.NotifyServerPullOperations).ConfigureAwait(false);
                    })
                    .ContinueWith((t) =>
                    {
                        // GetResult rethrows any failure from initialization, so the returned task
                        // faults and the event subscription is skipped.
                        t.GetAwaiter().GetResult();
                        _client.EventManager.Subscribe<StoreOperationCompletedEvent>(StoreOperationEventHandler);
                    });
            }
            return Task.CompletedTask;
        }


        private void StoreOperationEventHandler(StoreOperationCompletedEvent mobileServiceEvent)
        {
            OnStoreOperationCompleted?.Invoke(mobileServiceEvent);
        }

        public IGenericSyncRepository<T> GetSyncTable<T>() where T : SyncModel
            => new GenericSyncRepository<T>(_client, _refreshDataService);


        public IGenericOnlineRepository<T> GetTable<T>() where T : SyncModel
            => new GenericOnlineRepository<T>(_client);

        public async Task PushOfflineCacheAsync()
        {
            try
            {
                Logger.Log("\nPush the Operations Queue to the mobile backend\n");
                await _client.SyncContext.PushAsync();
            }
            catch (MobileServicePushFailedException ex)
            {
                // A push cancelled by a network error is only logged, and any other push status
                // goes back to the caller; invalid-operation errors below are logged and not
                // rethrown.
                if (ex.PushResult.Status == MobileServicePushStatus.CancelledByNetworkError)
                {
                    Logger.LogError("Push Failed: {0}", ex.Message);
                }
                else
                {
                    throw;
                }
            }
            catch (MobileServiceInvalidOperationException ex)
            {
                // Handle the push failure.
                Logger.LogError("Push Failed: {0}", ex.Message);
            }
        }

        public async Task PurgeOfflineCacheAsync()
        {
            // The file is deleted first so that InitializeAsync finds it missing and rebuilds the
            // store, raising the first-loading flag and clearing the previous key.
            DeleteDatabase();
            await InitializeAsync();
        }

        public IMobileServiceClient GetCorrespondingServiceClient()
        {
            return _client;
        }

        private async void IOSPushChangesIfExists(object sender, ConnectionChangedEventArgs e)
        {
            if (await _connectivity.IsAppServiceReachable())
            {
                await PushChangesIfExists();
            }
        }

        private async void AnrdoidPushChangesIfExists(object sender, ConnectionTypeChangedEventArgs args)
        {
            var isWifi = args.ConnectionType.Any(x => x == ConnectivityType.WiFi || x == ConnectivityType.Cellular);
            // With a WiFi or Cellular type but no internet, the handler waits for internet before
            // it checks the backend. With internet already up, it pushes once the backend is
            // reachable. With neither type, it does nothing.
            if (isWifi && !args.IsConnectedToInternet)
            {
                await _connectivity.WaitWhileWifiInternetConnectionWillBeAvailable();

                if (await _connectivity.IsAppServiceReachable())
                {
                    await PushChangesIfExists();
                }
            }
            else
            if (isWifi && await _connectivity.IsAppServiceReachable())
            {
                if (await _connectivity.IsAppServiceReachable())
                {
                    await PushChangesIfExists();
                }
            }
        }

        private async Task PushChangesIfExists()
        {
            // Errors are logged and not rethrown because both callers are async void event
            // handlers, and no caller could await an exception that escaped them.
            try
            {
                // Pushes only when the local queue holds pending operations, so a reconnect with
                // nothing queued makes no network call.
                if (_client.SyncContext.PendingOperations > 0)
                {
                    Logger.Log("Sync data because device connection is recovered");
                    await _client.SyncContext.PushAsync();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
        }

        private void DeleteDatabase()
        {
            File.Delete(_path);
        }
    }
}
