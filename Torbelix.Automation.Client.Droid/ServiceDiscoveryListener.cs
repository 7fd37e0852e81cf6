/*
 * Receives discovery events for HubResolver. Each service found is resolved with a fresh
 * ServiceResolveListner. When discovery stops or fails to start, the resolver's completion action
 * is raised so the caller learns the scan has ended.
 */
using Android.App;
using Android.Content;
using Android.Net.Nsd;
using Android.Runtime;
using Java.Lang;
using System;

namespace Torbelix.Automation.Client.Droid
{
    public class ServiceDiscoveryListener : Java.Lang.Object, NsdManager.IDiscoveryListener
    {
        private HubResolver _hubResolver;
        private ServiceResolveListner _serviceResolver;

        public ServiceDiscoveryListener(HubResolver hubResolver)
        {
            _hubResolver = hubResolver;
            _serviceResolver = new ServiceResolveListner(_hubResolver);
        }

        public void OnDiscoveryStarted(string serviceType)
        {
        }

        public void OnDiscoveryStopped(string serviceType)
        {
            // Raised even when no hub matched, in which case the action sees HubIpAddress
            // unchanged.
            _hubResolver.RaiseOperationCompleted();
        }

        public void OnServiceFound(NsdServiceInfo serviceInfo)
        {
            try
            {
                // Resolve errors are swallowed so one bad service does not end the scan. Each
                // service gets a listener of its own, as one still resolving can't be used again.
                _serviceResolver = new ServiceResolveListner(_hubResolver);
                // Uses the NsdManager that HubResolver.StartScan stored, the one this discovery is
                // running on.
                _hubResolver.NsdManager.ResolveService(serviceInfo, _serviceResolver);
            }
            catch
            { }
        }

        public void OnServiceLost(NsdServiceInfo serviceInfo)
        {
        }

        public void OnStartDiscoveryFailed(string serviceType, [GeneratedEnum] NsdFailure errorCode)
        {
            _hubResolver.RaiseOperationCompleted();
        }

        public void OnStopDiscoveryFailed(string serviceType, [GeneratedEnum] NsdFailure errorCode)
        {
        }
    }
}
