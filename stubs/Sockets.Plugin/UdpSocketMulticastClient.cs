// Replacement for the SocketsForPCL package (assembly Sockets.Plugin), which is not served: the
// UdpSocketMulticastClient members that UdpMulticastService calls, written for this project over
// System.Net.Sockets. It joins a real multicast group, loops datagrams back to the other members on
// this machine and sends to the group; a member does not hear its own datagrams.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Sockets.Plugin.Abstractions;

namespace Sockets.Plugin
{
    public class UdpSocketMulticastClient : IDisposable
    {
        private UdpClient client;
        private UdpClient sender;
        private IPEndPoint group;

        public int TTL { get; set; } = 1;

        public event EventHandler<UdpSocketMessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Binds the port (shared with other members on this machine), joins the group and starts
        /// receiving.
        /// </summary>
        public Task JoinMulticastGroupAsync(string multicastAddress, int port)
        {
            var address = IPAddress.Parse(multicastAddress);
            var socket = new UdpClient(AddressFamily.InterNetwork);
            socket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.Client.Bind(new IPEndPoint(IPAddress.Any, port));
            socket.JoinMulticastGroup(address, TTL);
            // Sending from a socket of its own gives this member a port of its own, by which its
            // looped-back datagrams are told apart from those of other members on this machine.
            sender = new UdpClient(new IPEndPoint(IPAddress.Any, 0)) { MulticastLoopback = true, Ttl = (short)TTL };
            client = socket;
            group = new IPEndPoint(address, port);
            // The own port is taken once here, since Dispose may dispose the sender while a
            // datagram is being handled.
            var ownPort = ((IPEndPoint)sender.Client.LocalEndPoint).Port;
            // A thread of its own, so that datagrams are delivered however busy the thread pool is.
            new Thread(() => ReceiveLoop(socket, ownPort)) { IsBackground = true }.Start();
            return Task.CompletedTask;
        }

        public async Task SendMulticastAsync(byte[] data)
        {
            if (client == null)
            {
                throw new InvalidOperationException("The client has not joined a multicast group.");
            }
            await sender.SendAsync(data, data.Length, group);
        }

        private void ReceiveLoop(UdpClient socket, int ownPort)
        {
            while (true)
            {
                var remote = new IPEndPoint(IPAddress.Any, 0);
                byte[] buffer;
                try
                {
                    buffer = socket.Receive(ref remote);
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    return;
                }
                if (remote.Port == ownPort)
                {
                    continue;
                }
                MessageReceived?.Invoke(this, new UdpSocketMessageReceivedEventArgs(
                    remote.Address.ToString(),
                    remote.Port.ToString(),
                    buffer));
            }
        }

        public void Dispose()
        {
            client?.Dispose();
            sender?.Dispose();
            client = null;
        }
    }
}
