// Replacement for the SocketsForPCL package (assembly Sockets.Plugin), which is not served: the
// received-datagram event data that UdpMulticastService reads, written for this project.
using System;

namespace Sockets.Plugin.Abstractions
{
    public class UdpSocketMessageReceivedEventArgs : EventArgs
    {
        public UdpSocketMessageReceivedEventArgs(string remoteAddress, string remotePort, byte[] byteData)
        {
            RemoteAddress = remoteAddress;
            RemotePort = remotePort;
            ByteData = byteData;
        }

        public string RemoteAddress { get; }

        public string RemotePort { get; }

        public byte[] ByteData { get; }
    }
}
