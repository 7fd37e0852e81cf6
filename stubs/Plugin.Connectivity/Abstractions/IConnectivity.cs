// Replacement for the Xam.Plugin.Connectivity package, which is not served: the IConnectivity
// members NetworkService calls, written for this project.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }

        IEnumerable<ConnectionType> ConnectionTypes { get; }

        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        Task<bool> IsReachable(string host, int msTimeout = 5000);

        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);
    }
}
