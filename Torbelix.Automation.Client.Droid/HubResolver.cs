/*
 * Finds the hub on the local network with Android network service discovery. StartScan browses for
 * one DNS-SD service type, and ServiceDiscoveryListener resolves each service found through a
 * ServiceResolveListner. On a match, that listener stores the name and address here with SetHub
 * and then calls the hooked action. The same action also runs when discovery stops or fails to
 * start, so it can run with no hub found and more than once, and HubIpAddress stays null until a
 * match. Hook the action before StartScan, since results arrive on discovery callbacks.
 */
using Android.App;
using Android.Content;
using Android.Net.Nsd;
using Android.Runtime;
using Java.Lang;
using System;
[assembly: Xamarin.Forms.Dependency(typeof(Torbelix.Automation.Client.Droid.HubResolver))]

namespace Torbelix.Automation.Client.Droid
{
    public class HubResolver : IHubResolver, IDisposable
    {
        private ServiceDiscoveryListener _listner;
        private Action _hasFoundHubAction;
        private bool disposed = false;

        public string HubIpAddress { get; private set; }
        public string HubName { get; private set; }
        public NsdManager NsdManager { get; private set; }
        public Context Context { get; private set; }

        public HubResolver()
        {
        }

        public void HookCompletedAction(Action hasFoundHubAction)
        {
            _hasFoundHubAction = hasFoundHubAction;
        }

        public void StartScan()
        {
            // NsdManager is set only here, and the listeners use it to resolve services, so
            // StopScan and every resolve depend on StartScan having run.
            Context = Application.Context;
            NsdManager = (NsdManager)Context.GetSystemService(Context.NsdService);

            _listner = new ServiceDiscoveryListener(this);
            NsdManager.DiscoverServices("_sshsvc._tcp", NsdProtocol.Dns, _listner);
        }

        internal void SetHub(string hubName, string hubIp)
        {
            HubName = hubName;
            HubIpAddress = hubIp;
        }

        internal void RaiseOperationCompleted()
        {
            _hasFoundHubAction?.Invoke();
        }

        public void StopScan()
        {
            if (NsdManager != null)
            {
                NsdManager.StopServiceDiscovery(_listner);
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // Cleared before discovery is stopped, so the stop callback that follows no longer
                // reaches the caller.
                _hasFoundHubAction = null;
                if (NsdManager != null)
                {
                    NsdManager.StopServiceDiscovery(_listner);
                    NsdManager.Dispose();
                    NsdManager = null;
                    _listner = null;
                }
            }

            disposed = true;
        }
    }
}
