// Replacement for the Xam.Plugin.Connectivity package, which is not served: the checks behind
// IConnectivity, written for this project over System.Net.NetworkInformation and System.Net.Sockets.
// It stands in for the phone, whose link to its hub is Wi-Fi: an up, non-loopback interface is
// reported as ConnectionType.WiFi.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public class ConnectivityImplementation : IConnectivity
    {
        public ConnectivityImplementation()
        {
            NetworkChange.NetworkAvailabilityChanged += (sender, e) =>
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = IsConnected });
        }

        public bool IsConnected => ConnectionTypes.Any();

        /// <summary>
        /// WiFi once for each interface that is up and not loopback.
        /// </summary>
        public IEnumerable<ConnectionType> ConnectionTypes =>
            NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => ConnectionType.WiFi)
                .ToList();

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>
        /// Pings the host; false when no reply comes within msTimeout or the ping cannot be sent.
        /// </summary>
        public async Task<bool> IsReachable(string host, int msTimeout = 5000)
        {
            try
            {
                using (var ping = new Ping())
                {
                    var reply = await ping.SendPingAsync(host, msTimeout);
                    return reply.Status == IPStatus.Success;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens a TCP connection to host:port; false when it is refused, fails or is not made
        /// within msTimeout.
        /// </summary>
        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            using (var client = new TcpClient())
            {
                try
                {
                    var connect = client.ConnectAsync(host, port);
                    if (await Task.WhenAny(connect, Task.Delay(msTimeout)) != connect)
                        return false;
                    await connect;
                    return client.Connected;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
