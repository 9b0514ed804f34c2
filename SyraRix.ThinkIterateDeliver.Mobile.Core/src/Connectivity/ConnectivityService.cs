/*
 * Wraps the Plugin.Connectivity IConnectivity object: it answers whether the device is online, on
 * Wi-Fi, or able to reach the current mobile service host, and re-raises the plugin's change
 * events as the app's own event types. The constructor subscribes to the plugin's events, and no
 * shown code unsubscribes. Reachability always targets the environment currently selected in
 * IConfigurationManager.ServerContext.
 */
using Plugin.Connectivity.Abstractions;
using SyraRix.ThinkIterateDeliver.Mobile.Core.Config;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity
{
    public sealed class ConnectivityService : IConnectivityService
    {
        public event EventHandler<ConnectionChangedEventArgs> ConnectionChangedEventHandler;
        public event EventHandler<ConnectionTypeChangedEventArgs> ConnectionTypeChangedEventHandler;

        private readonly IConnectivity _connectivity;
        private readonly IConfigurationManager _config;

        public ConnectivityService(IConnectivity connectivity, IConfigurationManager config)
        {
            _connectivity = connectivity;
            _config = config;

            _connectivity.ConnectivityChanged += ConnectivityChanged;
            _connectivity.ConnectivityTypeChanged += ConnectivityTypeChanged;
        }

        public bool IsConnectedToInternet => _connectivity.IsConnected;

        public async Task<bool> IsAppServiceReachable()
        {
            var appServiceReachable = _connectivity.IsConnected;

            // The remote probe is skipped when offline, so the result is false at once, without
            // waiting out the timeout.
            if (appServiceReachable)
            {
                // MobileService is assigned only by ServerConfiguration.SetCurrentServices; before
                // that call, the host passed here is null.
                appServiceReachable = await _connectivity.IsRemoteReachable(
                    _config.ServerContext.Current.MobileService, //host
                    443, //port
                    8000); //timeout
            }

            return appServiceReachable;
        }

        public bool IsConnectedAndWiFi
        {
            get
            {
                if (_connectivity.IsConnected)
                {
                    return _connectivity.ConnectionTypes.Any(x => x == Plugin.Connectivity.Abstractions.ConnectionType.WiFi);
                }

                return false;
            }
        }

        public async Task WaitWhileWifiInternetConnectionWillBeAvailable()
        {
            // Five tries (i from 4 down to 0), each after a 2.5 s pause, so the wait lasts at
            // least 2.5 s and at most 12.5 s plus probe time; it returns without a result either
            // way and checks reachability, not the connection type.
            for (int i = 4; i >= 0; i--)
            {
                await Task.Delay(2500);

                var isAvailable = await IsAppServiceReachable();

                if (isAvailable)
                    break;
            }
        }

        private void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            Logger.Log("\nConnectivity changed: isConnected {0}\n", e.IsConnected);

            OnConnectionChanged(new ConnectionChangedEventArgs(e.IsConnected));
        }

        private void OnConnectionChanged(ConnectionChangedEventArgs e)
        {
            ConnectionChangedEventHandler?.Invoke(this, e);
        }

        private void ConnectivityTypeChanged(object sender, ConnectivityTypeChangedEventArgs e)
        {
            Logger.Log("\nConnectivity changed: isConnected {0}\n", e.IsConnected);

            var types = new System.Collections.Generic.List<ConnectivityType>();

            foreach (var item in e.ConnectionTypes)
            {
                // Converts by name, ignoring case; a plugin value with no same-named
                // ConnectivityType member makes Enum.Parse throw inside this event handler.
                types.Add((ConnectivityType)Enum.Parse(typeof(ConnectivityType), item.ToString(), true));
            }

            OnConnectionTypeChanged(new ConnectionTypeChangedEventArgs(e.IsConnected, types));
        }

        private void OnConnectionTypeChanged(ConnectionTypeChangedEventArgs e)
        {
            ConnectionTypeChangedEventHandler?.Invoke(this, e);
        }
    }
}
