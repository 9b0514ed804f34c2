/*
 * Returns the tenant configuration. On Android it goes through a one-row local sync table that
 * serves as a cache for one day; on other platforms it comes straight from the app service on
 * every call. Calls from all instances are serialized by one static semaphore, so only one read,
 * fetch or cache rewrite runs at a time. A fresh server copy is stamped with the current time in
 * its Id, and later calls parse that stamp to judge the cache's age. Failures are logged and fall
 * back to whatever cached copy was read, which is null off Android or when the table is empty.
 */
using Newtonsoft.Json.Linq;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess;
using SyraRix.ThinkIterateDeliver.Mobile.Core.DataAccess.HttpClient.Interface;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Misc;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices
{
    public class CachedTenantConfigurationReceiver : ITenantConfigurationReceiver
    {
        private readonly IConnectivityService _connectivityService;
        private readonly IConfigurationManager _configurationManager;
        private readonly IHttpClientManager _httpClientManager;
        private readonly IUserContext _userContext;
        private readonly IDevice _device;
        private readonly IAppService _appService;
        private readonly TimeSpan _cacheDuration;

        public CachedTenantConfigurationReceiver(
            IUserContext userContext,
            IConnectivityService connectivityService,
            IAppService appService,
            IHttpClientManager httpClientManager,
            IConfigurationManager configurationManager, IDevice device)
        {
            _connectivityService = connectivityService;
            _configurationManager = configurationManager;
            _httpClientManager = httpClientManager;
            _userContext = userContext;
            _appService = appService;
            _device = device;
            // Age limit for the Android cache: a copy whose stamp is one day old or older is
            // fetched again.
            _cacheDuration = TimeSpan.FromDays(1);
        }

        public async Task<TenantConfiguration> GetConfiguration(bool useCacheOnly = false)
        {
            // Declared outside the try so that the catch block can still return a cached copy read
            // before the error.
            TenantConfiguration cachedConfiguration = null;
            try
            {
                // The semaphore is static and shared by every instance. The finally block releases
                // it on each return path and after exceptions.
                await theLock.WaitAsync();

                if (_device.OS == OS.Android)
                {
                    var cachedConfigurationList = await _appService.GetCorrespondingServiceClient().GetSyncTable<TenantConfiguration>().ToListAsync();
                    cachedConfiguration = cachedConfigurationList.FirstOrDefault();

                    // A cached row only counts when its NamingConfig has at least one entry.
                    // Otherwise the code falls through to the server, even when useCacheOnly is
                    // true.
                    if (cachedConfiguration?.NamingConfig != null && cachedConfiguration.NamingConfig.Any())
                    {
                        if (useCacheOnly)
                        {
                            return cachedConfiguration;
                        }

                        // Id holds the fetch time written below. For example, a copy stamped at
                        // 10:00 and read at 09:00 the next day is 23 hours old, under one day, so
                        // it is returned; at 10:00 it would be fetched again. An Id that does not
                        // parse also forces a new fetch.
                        var parsed = DateTime.TryParse(cachedConfiguration.Id, out var date);
                        var old = DateTime.Now - date >= _cacheDuration;

                        if (parsed && !old)
                        {
                            return cachedConfiguration;
                        }
                    }

                    var available = _connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable();
                    if (available)
                    {
                        var localConfig = await _appService.GetCorrespondingServiceClient()
                            .InvokeApiAsync<TenantConfiguration>("TenantConfig/tenantconfig", HttpMethod.Get);

                        if (localConfig != null)
                        {
                            // Stores the fetch time in Id so the age check above can parse it.
                            // Both ToString and TryParse use the current culture's date format.
                            localConfig.Id = DateTime.Now.ToString();
                            var store = _appService.GetCorrespondingServiceClient().SyncContext.Store;
                            var tableName = typeof(TenantConfiguration).Name;
                            // Purging before the upsert keeps the table at a single row, which is
                            // why the read above takes the first element.
                            await _appService.GetCorrespondingServiceClient().GetSyncTable<TenantConfiguration>().PurgeAsync();
                            await store.UpsertAsync(tableName, new List<JObject> { JObject.FromObject(localConfig) }, false);

                            return localConfig;
                        }
                    }
                }
                else
                {
                    // Nothing is cached off Android, so useCacheOnly has no effect here and every
                    // call needs the network.
                    var available = _connectivityService.IsConnectedToInternet && await _connectivityService.IsAppServiceReachable();

                    if (available)
                    {
                        var localConfig = await _appService.GetCorrespondingServiceClient()
                            .InvokeApiAsync<TenantConfiguration>("TenantConfig/tenantconfig", HttpMethod.Get);

                        if (localConfig != null)
                        {
                            return localConfig;
                        }
                    }
                }

                // Reached when the server is unavailable or returns null. On Android this may
                // return a stale cached copy, or one with an empty NamingConfig.
                Logger.LogError("CachedTenantConfigurationReceiver GetConfiguration Unable to get naming configuration.");
                return cachedConfiguration;
            }
            catch (Exception ex)
            {
                Logger.LogError("CachedTenantConfigurationReceiver GetConfiguration Error reading configuration", ex);
                return cachedConfiguration;
            }
            finally
            {
                theLock.Release();
            }
        }

        private static readonly SemaphoreSlim theLock = new SemaphoreSlim(1, 1);
    }
}
