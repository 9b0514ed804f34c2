// Stand-in for Plugin.Connectivity: reads the machine's network interfaces and tests reachability with a real TCP connection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public enum ConnectionType { Cellular, WiFi, Desktop, Wimax, Other, Bluetooth }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public class ConnectivityTypeChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
        public IEnumerable<ConnectionType> ConnectionTypes { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);
    public delegate void ConnectivityTypeChangedEventHandler(object sender, ConnectivityTypeChangedEventArgs e);

    public interface IConnectivity
    {
        bool IsConnected { get; }
        IEnumerable<ConnectionType> ConnectionTypes { get; }
        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);
        event ConnectivityChangedEventHandler ConnectivityChanged;
        event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged;
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private static readonly Lazy<IConnectivity> _current = new Lazy<IConnectivity>(() => new ConnectivityImplementation());
        public static IConnectivity Current => _current.Value;
    }

    public class ConnectivityImplementation : IConnectivity
    {
        private bool _lastConnected;
        private List<ConnectionType> _lastTypes;

        public event ConnectivityChangedEventHandler ConnectivityChanged;
        public event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged;

        public ConnectivityImplementation()
        {
            _lastConnected = IsConnected;
            _lastTypes = ConnectionTypes.ToList();
            // Where NetworkChange is not supported, neither event in this stub ever fires. The
            // plugin raises them from the platform's own network notifications.
            try { NetworkChange.NetworkAddressChanged += (s, e) => OnNetworkChanged(); }
            catch (PlatformNotSupportedException) { }
        }

        private static IEnumerable<NetworkInterface> UpInterfaces()
        {
            try
            {
                // Loopback counts: on a machine with only loopback the app talks to local servers.
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(i => i.OperationalStatus == OperationalStatus.Up || i.NetworkInterfaceType == NetworkInterfaceType.Loopback);
            }
            catch (NetworkInformationException) { return Enumerable.Empty<NetworkInterface>(); }
        }

        public bool IsConnected => UpInterfaces().Any();

        /// <summary>
        /// This mapping only ever yields WiFi, Desktop, Cellular or Other. It never gives Bluetooth
        /// or Wimax, which the plugin can report on Android.
        /// </summary>
        public IEnumerable<ConnectionType> ConnectionTypes =>
            UpInterfaces().Select(i => i.NetworkInterfaceType switch
            {
                NetworkInterfaceType.Wireless80211 => ConnectionType.WiFi,
                NetworkInterfaceType.Ethernet or NetworkInterfaceType.GigabitEthernet or NetworkInterfaceType.FastEthernetT => ConnectionType.Desktop,
                NetworkInterfaceType.Wwanpp or NetworkInterfaceType.Wwanpp2 or NetworkInterfaceType.Ppp => ConnectionType.Cellular,
                _ => ConnectionType.Other
            }).Distinct().ToList();

        // host may be a plain host name (then port is used) or a URL (then its own port, or 80/443 by scheme).
        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            if (string.IsNullOrWhiteSpace(host)) return false;
            if (Uri.TryCreate(host, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
            {
                host = uri.Host;
                port = uri.Port > 0 ? uri.Port : port;
            }
            using var cts = new CancellationTokenSource(msTimeout);
            using var client = new TcpClient();
            try
            {
                await client.ConnectAsync(host, port, cts.Token);
                return client.Connected;
            }
            catch (Exception e) when (e is SocketException || e is OperationCanceledException || e is ArgumentException)
            {
                return false;
            }
        }

        private void OnNetworkChanged()
        {
            var connected = IsConnected;
            var types = ConnectionTypes.ToList();
            if (connected != _lastConnected)
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = connected });
            if (connected != _lastConnected || !types.SequenceEqual(_lastTypes))
                ConnectivityTypeChanged?.Invoke(this, new ConnectivityTypeChangedEventArgs { IsConnected = connected, ConnectionTypes = types });
            _lastConnected = connected;
            _lastTypes = types;
        }
    }
}
