using System.Threading;
using Xamarin.Forms;

namespace Torbelix.Automation.Client
{
    public static class HubUtility
    {
        /// <summary>
        /// Scans for the hub with a new platform IHubResolver and waits at most timeout
        /// milliseconds for it. Returns the hub's IP, or null when none was found.
        /// </summary>
        public static string GetHubIp(int timeout)
        {
            using (var hubFound = new ManualResetEvent(false))
            using (var hubResolver = DependencyService.Get<IHubResolver>(DependencyFetchTarget.NewInstance))
            {
                hubResolver.HookCompletedAction(() => hubFound.Set());
                hubResolver.StartScan();
                hubFound.WaitOne(timeout);
                hubResolver.StopScan();
                return hubResolver.HubIpAddress;
            }
        }
    }
}
