// Plain stand-in for Android (Android.Net, Android.Net.Wifi, Android.Net.Nsd), not the real thing:
// written for this project so that the Android head (003) builds and runs off the phone. Only the
// members 003 uses. The phone's Wi-Fi link is this machine's network: an up, non-loopback IPv4
// interface. Network service discovery finds the services registered on the stand-in itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Android.Net
{
    public enum WifiState { Disabled = 1, Enabled = 3 }

    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>The stand-in's network never reports becoming active.</summary>
        public event EventHandler DefaultNetworkActive { add { } remove { } }
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        private static NetworkInterface Link => NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
            n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
            n.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork));

        public WifiState WifiState => Link != null ? WifiState.Enabled : WifiState.Disabled;

        /// <summary>
        /// As on the phone, never null; not connected: no BSSID and address 0. The link's MAC
        /// stands for the access point's.
        /// </summary>
        public WifiInfo ConnectionInfo
        {
            get
            {
                var link = Link;
                if (link == null)
                    return new WifiInfo(null, 0);
                var ip = link.GetIPProperties().UnicastAddresses.First(a => a.Address.AddressFamily == AddressFamily.InterNetwork).Address;
                var mac = link.GetPhysicalAddress().GetAddressBytes();
                var bssid = mac.Length == 6 ? string.Join(":", mac.Select(b => b.ToString("x2"))) : "02:00:00:00:00:00";
                // Android gives the IPv4 address as an int in little-endian byte order.
                return new WifiInfo(bssid, BitConverter.ToInt32(ip.GetAddressBytes(), 0));
            }
        }
    }

    public class WifiInfo : Java.Lang.Object
    {
        internal WifiInfo(string bssid, int ipAddress) { BSSID = bssid; IpAddress = ipAddress; }

        public string BSSID { get; }

        public int IpAddress { get; }
    }
}

namespace Android.Net.Nsd
{
    public enum NsdProtocol { Dns = 1 }

    public enum NsdFailure { InternalError = 0 }

    public class NsdServiceInfo : Java.Lang.Object
    {
        public string ServiceName { get; set; }
        public string ServiceType { get; set; }
        public Java.Net.InetAddress Host { get; set; }
        public int Port { get; set; }
    }

    /// <summary>
    /// Discovers and resolves the services registered through RegisterService on any NsdManager
    /// of the stand-in. Listeners are called back in order on a thread of their own, not the main
    /// thread, as on the phone.
    /// </summary>
    public class NsdManager : Java.Lang.Object
    {
        private static readonly object Gate = new object();
        private static readonly Dictionary<IRegistrationListener, NsdServiceInfo> Registered = new Dictionary<IRegistrationListener, NsdServiceInfo>();
        private static readonly Dictionary<IDiscoveryListener, string> Discoveries = new Dictionary<IDiscoveryListener, string>();
        private static readonly HashSet<IResolveListener> Resolving = new HashSet<IResolveListener>();
        private static Task _callbacks = Task.CompletedTask;

        public interface IDiscoveryListener
        {
            void OnDiscoveryStarted(string serviceType);
            void OnDiscoveryStopped(string serviceType);
            void OnServiceFound(NsdServiceInfo serviceInfo);
            void OnServiceLost(NsdServiceInfo serviceInfo);
            void OnStartDiscoveryFailed(string serviceType, NsdFailure errorCode);
            void OnStopDiscoveryFailed(string serviceType, NsdFailure errorCode);
        }

        public interface IResolveListener
        {
            void OnResolveFailed(NsdServiceInfo serviceInfo, NsdFailure errorCode);
            void OnServiceResolved(NsdServiceInfo serviceInfo);
        }

        public interface IRegistrationListener
        {
            void OnServiceRegistered(NsdServiceInfo serviceInfo);
            void OnServiceUnregistered(NsdServiceInfo serviceInfo);
        }

        /// <summary>The service is on this machine: without a Host it is found at 127.0.0.1.</summary>
        public void RegisterService(NsdServiceInfo serviceInfo, NsdProtocol protocolType, IRegistrationListener listener)
        {
            lock (Gate)
            {
                Registered[listener] = serviceInfo;
                Callback(() => listener.OnServiceRegistered(serviceInfo));
                foreach (var d in Discoveries.Where(d => SameType(d.Value, serviceInfo.ServiceType)))
                    Callback(() => d.Key.OnServiceFound(Found(serviceInfo)));
            }
        }

        public void UnregisterService(IRegistrationListener listener)
        {
            lock (Gate)
                if (Registered.Remove(listener, out var info))
                    Callback(() => listener.OnServiceUnregistered(info));
        }

        public void DiscoverServices(string serviceType, NsdProtocol protocolType, IDiscoveryListener listener)
        {
            lock (Gate)
            {
                Discoveries[listener] = serviceType;
                Callback(() => listener.OnDiscoveryStarted(serviceType));
                foreach (var info in Registered.Values.Where(i => SameType(serviceType, i.ServiceType)).ToList())
                    Callback(() => listener.OnServiceFound(Found(info)));
            }
        }

        public void StopServiceDiscovery(IDiscoveryListener listener)
        {
            lock (Gate)
                if (Discoveries.Remove(listener, out var serviceType))
                    Callback(() => listener.OnDiscoveryStopped(serviceType));
        }

        /// <summary>As on the phone, a listener is in use until its resolve has been answered.</summary>
        public void ResolveService(NsdServiceInfo serviceInfo, IResolveListener listener)
        {
            lock (Gate)
            {
                if (!Resolving.Add(listener))
                    throw new ArgumentException("listener already in use");
                Callback(() => { lock (Gate) Resolving.Remove(listener); });
                var info = Registered.Values.FirstOrDefault(i => i.ServiceName == serviceInfo.ServiceName && SameType(i.ServiceType, serviceInfo.ServiceType));
                if (info == null)
                    Callback(() => listener.OnResolveFailed(serviceInfo, NsdFailure.InternalError));
                else
                    Callback(() => listener.OnServiceResolved(new NsdServiceInfo
                    {
                        ServiceName = info.ServiceName,
                        ServiceType = info.ServiceType,
                        Host = info.Host ?? Java.Net.InetAddress.GetByName("127.0.0.1"),
                        Port = info.Port
                    }));
            }
        }

        private static bool SameType(string a, string b) =>
            string.Equals(a?.TrimEnd('.'), b?.TrimEnd('.'), StringComparison.OrdinalIgnoreCase);

        /// <summary>A found service carries its name and type; Host and Port come with resolving.</summary>
        private static NsdServiceInfo Found(NsdServiceInfo info) =>
            new NsdServiceInfo { ServiceName = info.ServiceName, ServiceType = info.ServiceType.TrimEnd('.') + "." };

        private static void Callback(Action callback) =>
            _callbacks = _callbacks.ContinueWith(_ =>
            {
                try { callback(); }
                catch (Exception e) { Console.Error.WriteLine("E/NsdManager: " + e); }
            }, TaskScheduler.Default);
    }
}
