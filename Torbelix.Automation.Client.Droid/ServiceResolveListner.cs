/*
 * Handles the result of resolving one discovered service and reports it to HubResolver only when
 * its name matches the hub name.
 */
using Android.Net.Nsd;
using Android.Runtime;

namespace Torbelix.Automation.Client.Droid
{
    public class ServiceResolveListner : Java.Lang.Object, NsdManager.IResolveListener
    {
        private HubResolver _hubResolver;

        public ServiceResolveListner(HubResolver hubResolver)
        {
            _hubResolver = hubResolver;
        }

        public void OnResolveFailed(NsdServiceInfo serviceInfo, [GeneratedEnum] NsdFailure errorCode)
        {
        }

        public void OnServiceResolved(NsdServiceInfo serviceInfo)
        {
            if (serviceInfo == null || serviceInfo.Host == null)
            {
                return;
            }

            // ToUpper makes the match ignore case, so any casing of the name is accepted.
            // HostAddress gives the resolved host as a textual IP address.
            if (serviceInfo.ServiceName.ToUpper() == "GOCHUB")
            {
                _hubResolver.SetHub(serviceInfo.ServiceName, serviceInfo.Host.HostAddress);
                _hubResolver.RaiseOperationCompleted();
            }
        }
    }
}
