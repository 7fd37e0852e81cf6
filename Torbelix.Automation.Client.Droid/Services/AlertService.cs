/*
 * Runs an Android started service in the foreground and turns MQTT device alerts into system
 * notifications. AutomationAlertsHandler gets an MQTT service asynchronously, keeps only
 * DeviceAlert messages that are EspDeviceAlertMessage instances, and raises AlertReceived.
 * AlertService subscribes to that event in OnCreate and posts one notification per alert id.
 * Intent actions in OnStartCommand drive the lifecycle: START registers the ongoing notification
 * 10000 and starts a 5-second self-reposting callback, while STOP and OnDestroy tear these down.
 * App.IsAlertServiceRunning mirrors that state.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Torbelix.Automation.Client.Communication.Mqtt;
using Torbelix.Automation.Pcl.Common.Communication.Messages;

namespace Torbelix.Automation.Client.Droid.Services
{
    [Service]
    public class AlertService : Service
    {
        private static readonly string TAG = typeof(AlertService).FullName;

        /// <summary>
        /// Created in OnCreate; OnStartCommand posts to it and OnDestroy removes from it, so
        /// OnCreate must run before either.
        /// </summary>
        Handler handler;             // the handler to service the runnable
        /// <summary>
        /// The lambda reads this field when it runs, so each run reposts the same delegate instance
        /// that OnDestroy passes to RemoveCallbacks.
        /// </summary>
        Action runnable;

        // flag to ensure the service is only initialised/started once
        bool hasStarted;

        /// <summary>
        /// Subscribed in OnCreate and detached and stopped in OnDestroy.
        /// </summary>
        AutomationAlertsHandler alertHandler;

        public override void OnCreate()
        {
            base.OnCreate();

            Log.Info(TAG, "OnCreate: the service is initializing.");

            alertHandler = new AutomationAlertsHandler();
            // InitHandler is async void and returns before the MQTT service is obtained, so alerts
            // arrive only after that await completes; subscribing on the next line is therefore
            // early enough.
            alertHandler.InitHandler();
            alertHandler.AlertReceived += OnAlertMessageReceived;

            handler = new Handler();

            runnable = () =>
            {
                // This should always run last: we are delaying 5 seconds between  this and the next POST
                handler.PostDelayed(runnable, 5000);
            };
        }

        /// <summary>
        /// Drops null alerts, alerts already showing, and alerts whose EnableAlerts or AlertState
        /// is false. It then picks a title and message by device type; other device types keep the
        /// default title and their own AlertMessage.
        /// </summary>
        void OnAlertMessageReceived(object sender, EspDeviceAlertMessage e)
        {
            if (e == null)
                return;

            var nm = (NotificationManager)GetSystemService(Context.NotificationService);

            // GetActiveNotifications needs API 23 (M). Below that there is no duplicate check, and
            // Notify with the same id replaces the existing notification.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M && nm.GetActiveNotifications().Any(a => a.Id == e.AlertId))
                return;

            if (!e.EnableAlerts || !e.AlertState)
                return;

            var title = "Homewise Alert";

            if (e.DeviceType == Pcl.Common.Models.DeviceType.ESP_LaserDevice)
            {
                // Break beam sensor
                title = "Homewise Laser Security";
                // Overwrites the text on the shared event object, so any other AlertReceived
                // subscriber sees the replaced message.
                e.AlertMessage = "Laser security breached!";
            }
            else if (e.DeviceType == Pcl.Common.Models.DeviceType.ESP_GasLeakageDetector)
            {
                // Gas detector
                title = "Homewise Gas Detector";
                e.AlertMessage = "Gas detected!";
            }
            else if (e.DeviceType == Pcl.Common.Models.DeviceType.ESP_SmokeDetector)
            {
                // Smoke detector
                title = "Homewise Smoke Detector";
                e.AlertMessage = "Item detected!";
            }

            // From Lollipop up, the platform builder adds sound, vibration and a timestamp; older
            // versions use the support builder with a different icon and no defaults.
            if(Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                var notification = new Notification.Builder(this)
                    .SetContentTitle(title)
                    .SetContentText(e.AlertMessage)
                    .SetSmallIcon(Resource.Drawable.ic_stat_notify)
                    .SetShowWhen(true)
                    .SetPriority((int)NotificationPriority.High)
                    .SetDefaults(NotificationDefaults.Vibrate | NotificationDefaults.Sound)
                    .SetAutoCancel(true)
                    .Build();
                // AlertId is the notification id, so a later alert with the same id replaces the
                // earlier one.
                nm.Notify(e.AlertId, notification);
            }
            else
            {
                var notification = new Android.Support.V4.App.NotificationCompat.Builder(this)
                    .SetContentTitle(title)
                    .SetContentText(e.AlertMessage)
                    .SetSmallIcon(Resource.Drawable.ic_stat_notify2)
                    .SetPriority((int)NotificationPriority.High)
                    .SetAutoCancel(true)
                    .Build();
                nm.Notify(e.AlertId, notification);
            }
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // A restarted sticky service receives a null intent.
            if (intent?.Action == null)
                return StartCommandResult.Sticky;

            // Exact string comparison; any other action falls through and only returns Sticky.
            if (intent.Action.Equals("Torbelix.Automation.action.START_SERVICE"))
            {
                // Guards against a second foreground registration and a second PostDelayed, which
                // would leave two reposting loops.
                if (hasStarted)
                {
                    Log.Info(TAG, "OnStartCommand: The service is already running.");
                }
                else
                {
                    Log.Info(TAG, "OnStartCommand: The service is starting.");
                    RegisterForegroundService();

                    handler.PostDelayed(runnable, 5000);
                    hasStarted = true;
                }
                // Set on every START, even when the service was already running.
                App.IsAlertServiceRunning = true;
            }
            else if (intent.Action.Equals("Torbelix.Automation.action.STOP_SERVICE"))
            {
                Log.Info(TAG, "OnStartCommand: The service is stopping.");
                // StopForeground(true) removes the ongoing notification; StopSelf leads to
                // OnDestroy, which removes the callback and detaches the alert handler.
                StopForeground(true);
                StopSelf();
                hasStarted = false;
            }

            return StartCommandResult.Sticky;
        }

        /// <summary>
        /// A null binder means clients cannot bind; the service is controlled only through start
        /// intents.
        /// </summary>
        public override IBinder OnBind(Intent intent)
        {
            // Return null because this is a pure started service.
            return null;
        }

        public override void OnDestroy()
        {
            Log.Info(TAG, "OnDestroy: The started service is shutting down.");

            // Stop the handler.
            // Make sure the handler doesn't execute any waiting to process when stopping. 
            handler.RemoveCallbacks(runnable);

            // Null only if OnCreate did not get this far.
            if (alertHandler != null)
            {
                alertHandler.AlertReceived -= OnAlertMessageReceived;
                alertHandler.StopHandler();
            }

            var nm = (NotificationManager)GetSystemService(Context.NotificationService);
            // 10000 is the id given to StartForeground in RegisterForegroundService.
            nm.Cancel(10000);

            hasStarted = false;
            App.IsAlertServiceRunning = false;
            base.OnDestroy();
        }

        /// <summary>
        /// Register in the foreground.
        /// </summary>
        void RegisterForegroundService()
        {
            // Strictly greater than Lollipop, unlike the >= test used for alerts. On API 21,
            // alerts use the platform builder, but this notification uses the compat builder with
            // ic_stat_notify2.
            if (Build.VERSION.SdkInt > BuildVersionCodes.Lollipop)
            {
                var notification = new Notification.Builder(this)
                    .SetContentTitle("Homewise Smart Home")
                    .SetContentText("Homewise Alert service is running.")
                    .SetSmallIcon(Resource.Drawable.ic_stat_started)
                    .SetOngoing(true)
                    .AddAction(BuildStopServiceAction())    // IMPORATNT: if you delete this action, the notification will not appear and the service will not run in the foreground
                    .Build();

                // The same id 10000 is cancelled in OnDestroy.
                StartForeground(10000, notification);

            }
            else
            {
                var notification = new Android.Support.V4.App.NotificationCompat.Builder(this)
                    .SetContentTitle("Homewise Smart Home")
                    .SetContentText("Homewise Alert service is running.")
                    .SetSmallIcon(Resource.Drawable.ic_stat_notify2)
                    .SetOngoing(true)
                    .AddAction(BuildSupportStopServiceAction())    // IMPORATNT: if you delete this action, the notification will not appear and the service will not run in the foreground
                    .Build();

                // Enlist this instance of the service as a foreground service
                StartForeground(10000, notification);
            }
        }

        /// <summary>
        /// Builds the stop service action. Used in Lollipop while this service 
        /// is running in the foreground.
        /// </summary>
        /// <returns>The stop service action.</returns>
        Notification.Action BuildStopServiceAction()
        {
            // Targets this same service class, so tapping Stop delivers the STOP action to
            // OnStartCommand. The support variant builds an identical intent with request code 0.
            var stopServiceIntent = new Intent(this, GetType());
            stopServiceIntent.SetAction("Torbelix.Automation.action.STOP_SERVICE");
            var stopServicePendingIntent = PendingIntent.GetService(this, 0, stopServiceIntent, 0);

            var builder = new Notification.Action.Builder(Android.Resource.Drawable.IcMediaPause,
                                                            "Stop",
                                                            stopServicePendingIntent);
            return builder.Build();
        }
        // Support Notification
        Android.Support.V4.App.NotificationCompat.Action BuildSupportStopServiceAction()
        {
            var stopServiceIntent = new Intent(this, GetType());
            stopServiceIntent.SetAction("Torbelix.Automation.action.STOP_SERVICE");
            var stopServicePendingIntent = PendingIntent.GetService(this, 0, stopServiceIntent, 0);

            var builder = new Android.Support.V4.App.NotificationCompat.Action.Builder(Android.Resource.Drawable.IcMediaPause,
                                                            "Stop",
                                                            stopServicePendingIntent);
            return builder.Build();
        }

        PendingIntent BuildIntentToShowMainActivity()
        {
            // SingleTop together with ClearTask clears the existing task when the activity starts.
            // Request code 0 with UpdateCurrent reuses any matching PendingIntent and updates its
            // extras.
            var notificationIntent = new Intent(this, typeof(MainActivity));
            notificationIntent.SetAction("Torbelix.Automation.action.MAIN_ACTIVITY");
            notificationIntent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTask);
            var pendingIntent = PendingIntent.GetActivity(this, 0, notificationIntent, PendingIntentFlags.UpdateCurrent);
            return pendingIntent;
        }
    }

    /// <summary>
    /// Bridges the MQTT service's message event to a typed alert event. InitHandler must be called
    /// before any alert is raised, and StopHandler detaches from the MQTT service.
    /// </summary>
    public class AutomationAlertsHandler
	{
        Torbelix.Automation.Mobile.Client.Communication.Mqtt.IMqttServiceBase _mqttService;
        /// <summary>
        /// Set by StopHandler so that a pending InitHandler does not subscribe after the stop.
        /// Example: OnDestroy runs while GetMqttService is still awaiting; when the await finishes,
        /// _stopped is true and no subscription is made.
        /// </summary>
        bool _stopped;

        public AutomationAlertsHandler()
        {
        }
        public async void InitHandler()
        {
            // Because the method is async void, the caller cannot await completion or observe an
            // exception from this call.
            _mqttService = await CommFactory.GetMqttService(false);

            // If no MQTT service is returned, or the handler was stopped meanwhile, it stays idle
            // and never raises AlertReceived.
            if (_mqttService != null && !_stopped)
                _mqttService.MessageRecieved += MqttSrv_MessageRecieved;
        }

        /// <summary>
        /// Sets the flag before detaching, so it also covers an InitHandler that has not finished.
        /// Calling it twice is harmless because the second call finds _mqttService null.
        /// </summary>
        public void StopHandler()
        {
            _stopped = true;
            if (_mqttService != null)
            {
                _mqttService.MessageRecieved -= MqttSrv_MessageRecieved;
                _mqttService = null;
            }
        }

        public event EventHandler<Pcl.Common.Communication.Messages.EspDeviceAlertMessage> AlertReceived;
        void RaiseAlertReceived(Pcl.Common.Communication.Messages.EspDeviceAlertMessage alertMessage)
        {
            // Copying to a local means a subscriber removed between the null check and Invoke
            // cannot cause a null dereference.
            var h = AlertReceived;
            h?.Invoke(this, alertMessage);
        }

        void MqttSrv_MessageRecieved(object sender, Automation.Pcl.Common.Communication.Messages.DeviceMessageBase e)
        {
            if (e == null)
                return;


            // Only DeviceAlert messages that are EspDeviceAlertMessage instances are forwarded;
            // everything else is dropped.
            if (e.MessageType == Pcl.Common.Communication.Messages.DeviceMessageType.DeviceAlert)
            {
                // A DeviceAlert message of another concrete type yields null here and is dropped.
                var m = e as Pcl.Common.Communication.Messages.EspDeviceAlertMessage;
                if (m != null)
                {
                    RaiseAlertReceived(m);
                }
            }
        }
    }
}
