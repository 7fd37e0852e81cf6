/*
 * Wraps the connectivity plugin's current instance in a lazily created singleton, so callers share
 * one subscription to its change event. Changes reach ConnectivityChanged observers as a single
 * connected flag. Reachability checks go to the plugin, with the hub and cloud checks fixed to
 * port 1883. The native network info service is resolved once through the Xamarin
 * DependencyService when the singleton is built.
 */
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Torbelix.Automation.Client.Communication
{
    public class NetworkService
    {
        static NetworkService _instance;

        public static NetworkService Instance
        {
            get
            {
                // The first read builds the instance, and every later read returns that same
                // object.
                return _instance ?? (_instance = new NetworkService());
            }
        }

        private readonly IConnectivity connectivity;

        private NetworkService()
        {
            connectivity = CrossConnectivity.Current;
            // With no plugin instance, nothing is subscribed and ActiveConnection falls back to an
            // empty sequence.
            if (connectivity != null)
            {
                connectivity.ConnectivityChanged += this.OnNetworkConnectivityChanged;
            }

            NativeNetworkInfoService = DependencyService.Get<INetworkInfoService>();
        }

        public IEnumerable<ConnectionType> ActiveConnection => connectivity?.ConnectionTypes ?? Enumerable.Empty<ConnectionType>();

        /// <summary>
        /// True only when a connection is reported and WiFi is among the active connection types.
        /// </summary>
        public bool IsConnectToWifi => IsConnected && ActiveConnection.Contains(ConnectionType.WiFi);

        public event EventHandler<bool> ConnectivityChanged;

        private void OnNetworkConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Raise event to registered observers
            ConnectivityChanged?.Invoke(this, e.IsConnected);
        }

        public bool IsConnected => connectivity.IsConnected;

        public async Task<bool> IsReachable(string hostName)
        {
            return await connectivity.IsReachable(hostName );
        }

        public async Task<bool> IsRemoteReachable(string hostName, int port = 80)
        {
            return await connectivity.IsRemoteReachable(hostName, port);
        }

        public async Task<bool> IsTorbelixHubReachable(string hubIP)
        {
            return await connectivity.IsRemoteReachable(hubIP, 1883);
        }

        public async Task<bool> IsTorbelixCloudReachable()
        {
            return await connectivity.IsRemoteReachable("", 1883);
        }

        public INetworkInfoService NativeNetworkInfoService { get; private set; }
    }
}
