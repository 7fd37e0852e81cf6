/*
 * Starts, stops and detects a background AlertService for the shared app code, which gets this
 * class through the Xamarin.Forms dependency attribute below. Both intents are built once, at
 * construction, and reused on every call.
 */
using Android.App;
using Android.Content;
using Torbelix.Automation.Client.Droid.Services;
using System;
using System.Linq;
[assembly: Xamarin.Forms.Dependency(typeof(Torbelix.Automation.Client.Droid.AlertServiceManager))]

namespace Torbelix.Automation.Client.Droid
{
    public class AlertServiceManager : IAlertServiceManager
    {
        Intent startServiceIntent;
        Intent stopServiceIntent;

        public AlertServiceManager()
        {
            startServiceIntent = new Intent(Application.Context, typeof(AlertService));
            // StopService matches the service by its component, not by this action.
            startServiceIntent.SetAction("Torbelix.Automation.action.START_SERVICE");

            stopServiceIntent = new Intent(Application.Context, typeof(AlertService));
            stopServiceIntent.SetAction("Torbelix.Automation.action.STOP_SERVICE");
        }

        public void StartAlertService()
        {
            Application.Context.StartService(startServiceIntent);
        }

        public void StopAlertService()
        {
            Application.Context.StopService(stopServiceIntent);
        }

        public bool IsAlertServiceRunning()
        {
            var manager = Application.Context.GetSystemService(Context.ActivityService) as ActivityManager;

            // int.MaxValue asks for every running service. A match needs the fixed process name
            // and a class name containing AlertService, so the same class hosted in any other
            // process is ignored.
            foreach (var service in manager.GetRunningServices(int.MaxValue))
            {
                if (service.Process == "Vantor.Automation" && service.Service.ClassName.Contains("AlertService"))
                {
                    return true;
                }
            }
            return false;
        }

    }
}
