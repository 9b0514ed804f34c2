/*
 * Carries the connected flag that ConnectivityService forwards when the plugin reports a
 * connectivity change; the value is fixed at construction.
 */
using System;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity
{
    public class ConnectionChangedEventArgs : EventArgs
    {
        public bool IsConnectedToInternet { get; private set; }

        public ConnectionChangedEventArgs(bool isConnectedToInternet)
        {
            IsConnectedToInternet = isConnectedToInternet;
        }
    }
}
