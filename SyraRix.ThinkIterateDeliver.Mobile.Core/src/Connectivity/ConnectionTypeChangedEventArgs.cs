/*
 * Carries a connection-type change: the connected flag plus the active connection types, already
 * converted by ConnectivityService from the plugin's enum to ConnectivityType.
 */
using System;
using System.Collections.Generic;

namespace SyraRix.ThinkIterateDeliver.Mobile.Core.Connectivity
{
    public class ConnectionTypeChangedEventArgs : EventArgs
    {
        public bool IsConnectedToInternet { get; private set; }
        public IEnumerable<ConnectivityType> ConnectionType { get; private set; }

        public ConnectionTypeChangedEventArgs(bool isConnectedToInternet, IEnumerable<ConnectivityType> connectionType)
        {
            IsConnectedToInternet = isConnectedToInternet;
            // The sequence is kept as passed in, without copying.
            ConnectionType = connectionType;
        }
    }
}
