/*
 * Tracks which environment's services the app talks to. It starts from the strategy's default,
 * lets the caller switch environments or fill in the service URLs for the current one, and writes
 * the result to secure storage after each change.
 */
using SyraRix.ThinkIterateDeliver.Mobile.Core.DomainServices;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Models.Organization;
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Config.Environment
{
    public sealed class ServerConfiguration
    {
        private readonly IBuildConfiguration _configurationStrategy;
        private readonly ISecureStorageService _secureStorageService;

        public ServiceUrl Current { get; private set; }

        public ServerConfiguration(IBuildConfiguration strategy, ISecureStorageService secureStorageService)
        {
            _secureStorageService = secureStorageService;
            _configurationStrategy = strategy;
            // Only the strategy default is applied here; LastEnvironment is not read back, so a
            // saved choice takes effect only through SetCurrent.
            Current = _configurationStrategy.DefaultEnvironment();
        }

        public void SetCurrent(ServiceUrl servers)
        {
            Current = servers;
            _secureStorageService.LastEnvironment = Current;
        }

        public void SetCurrentServices(EnvironmentModel environment)
        {
            // The check reads DiscoveryService, so a non-empty TID_DISCOVERY_URL passes it even
            // when the stored URL is empty.
            if (string.IsNullOrEmpty(Current.DiscoveryService))
            {
                throw new Exception("Discovery url is not initialized.");
            }

            // Current is changed in place; when it came from GetServers, these values also appear
            // in every later GetServers result for that environment.
            Current.EnvironmentKey = environment.Name;
            Current.MobileService = environment.MobileService;
            Current.STSService = environment.TokenService;
            Current.RootService = environment.RootApp;

            _secureStorageService.LastEnvironment = Current;
        }

        public List<ServiceUrl> AllAwailableEnvironments() => _configurationStrategy.AwailableEnvironments();
    }
}
