/*
 * Reports Wi-Fi state and checks whether the hub can be reached. The Wi-Fi flags are read once in
 * the constructor and never refreshed, so they describe the network at the moment the instance was
 * made. It also offers a mobile data switch that calls a TelephonyManager method through Java
 * reflection.
 */
using Android.Content;
using Android.Telephony;
using System;
using System.Threading.Tasks;
using Torbelix.Automation.Client.Communication;
[assembly: Xamarin.Forms.Dependency(typeof(Torbelix.Automation.Client.Droid.NetworkInfoService))]

namespace Torbelix.Automation.Client.Droid
{
    public class NetworkInfoService : INetworkInfoService
    {
        Context context;
        private Android.Net.Wifi.WifiManager wifiManager;
        public bool IsWifiEnabled { get; private set; }
        public bool IsWifiConnected { get; private set; }

        public NetworkInfoService()
        {
            context = Android.App.Application.Context;
            wifiManager = (Android.Net.Wifi.WifiManager)context.GetSystemService(Context.WifiService);

            var connectionInfo = wifiManager.ConnectionInfo;

            // Enabled needs connection info and the adapter in the Enabled state. Connected also
            // needs a BSSID and a positive IpAddress, so an adapter that is on but reports address
            // 0 counts as enabled but not connected.
            IsWifiEnabled = connectionInfo != null && wifiManager.WifiState == Android.Net.WifiState.Enabled;

            //IsWifiConnected
            IsWifiConnected = connectionInfo != null && !string.IsNullOrWhiteSpace(connectionInfo.BSSID) && connectionInfo.IpAddress > 0;

            var connectivityService = (Android.Net.ConnectivityManager)context.GetSystemService("connectivity");
            connectivityService.DefaultNetworkActive += CManager_DefaultNetworkActive;

            var statService = (Android.App.Usage.NetworkStatsManager)context.GetSystemService("netstats");
        }


        private void CManager_DefaultNetworkActive(object sender, EventArgs e)
        {

        }

        public void setMobileDataState(bool mobileDataEnabled)
        {
            try
            {
                var telephonyService = (TelephonyManager)context.GetSystemService(Context.TelephonyService);
                // Looks up setDataEnabled(boolean) on the runtime class. Any failure, such as a
                // missing method or a denied permission, is caught and ignored, so the caller
                // cannot tell whether the state changed.
                Java.Lang.Reflect.Method setMobileDataEnabledMethod = telephonyService.Class.GetMethod("setDataEnabled", Java.Lang.Boolean.Type);
                setMobileDataEnabledMethod.Invoke(telephonyService, mobileDataEnabled);
            }
            catch (Exception)
            {

            }

        }

        public async Task<bool> IsHubReachable(string ip, int port)
        {
            try
            {
                // The hub answers when a TCP connection to ip:port is made, as the app checks
                // the hub's broker.
                return await NetworkService.Instance.IsRemoteReachable(ip, port);
            }
            catch (Exception)
            {
                // Any exception from the check counts as unreachable.
                return false;
            }
        }
    }
}
