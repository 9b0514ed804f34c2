/*
 * Contract the app uses for network state: online and Wi-Fi checks, a reachability probe of the
 * app service, a bounded wait for it, and change events.
 */
using System;
using System.Threading.Tasks;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity
{
    public interface IConnectivityService
    {
        bool IsConnectedToInternet { get; }
        Task<bool> IsAppServiceReachable();
        bool IsConnectedAndWiFi { get; }
        Task WaitWhileWifiInternetConnectionWillBeAvailable();
        event EventHandler<ConnectionChangedEventArgs> ConnectionChangedEventHandler;
        event EventHandler<ConnectionTypeChangedEventArgs> ConnectionTypeChangedEventHandler;
    }
}
