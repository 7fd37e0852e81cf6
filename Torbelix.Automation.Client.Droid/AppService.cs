/*
 * Ends the app by killing its own process, scheduled on the main thread. An exception from
 * scheduling is caught and ignored, so the caller gets no result.
 */
using System;
using Xamarin.Forms;
[assembly: Xamarin.Forms.Dependency(typeof(Torbelix.Automation.Client.Droid.AppService))]

namespace Torbelix.Automation.Client.Droid
{
    public class AppService : IAppService
    {
        public void CloseApp()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                });
            }
            catch (Exception)
            {
            }
        }
    }
}
