// Replacement for the Xam.Plugin.Connectivity package, which is not served: the event data
// NetworkService reads, written for this project.
using System;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}
