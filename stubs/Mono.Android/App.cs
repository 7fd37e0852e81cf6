// Plain stand-in for Android (Android.App, Android.Service.Notification, Android.Support.V4.App),
// not the real thing: written for this project so that the Android head (003) builds and runs off
// the phone. Only the members 003 uses, and ActivityThread.Main, the stand-in's launch entry.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Service.Notification;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute { }

    public class Application : Context
    {
        /// <summary>The application context, made by ActivityThread.Main.</summary>
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        protected virtual void OnCreate(Bundle savedInstanceState) { }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }

    /// <summary>
    /// The stand-in's launch entry, in the place of Android's ActivityThread: what Android does when
    /// the user starts the app.
    /// </summary>
    public static class ActivityThread
    {
        /// <summary>
        /// Makes the calling thread the app's main thread and the application context, creates the
        /// activity and calls its OnCreate there, then runs the main loop until
        /// Looper.MainLooper.Quit().
        /// </summary>
        public static void Main(Type activityType)
        {
            Looper.PrepareMainLooper();
            Application.Context = new Application();
            Looper.MainLooper.Post(() => ((Activity)Activator.CreateInstance(activityType)).PerformCreate(null), 0, null);
            Looper.Loop();
        }
    }

    public enum StartCommandResult { Sticky = 1 }

    [Flags]
    public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    /// <summary>Started through Context.StartService, which runs its lifecycle.</summary>
    public abstract class Service : Context
    {
        internal bool Created;
        internal int LastStartId;
        private int _foregroundId;

        public virtual void OnCreate() { }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy() { }

        /// <summary>The ongoing notification is posted as any other.</summary>
        public void StartForeground(int id, Notification notification)
        {
            _foregroundId = id;
            new NotificationManager().Notify(id, notification);
        }

        public void StopForeground(bool removeNotification)
        {
            if (removeNotification && _foregroundId != 0)
                new NotificationManager().Cancel(_foregroundId);
            _foregroundId = 0;
        }

        public void StopSelf() => Stop(GetType(), this);
    }

    public class ActivityManager : Java.Lang.Object
    {
        public IList<RunningServiceInfo> GetRunningServices(int maxNum)
        {
            lock (Android.Content.Context.Running)
                return Android.Content.Context.Running.Keys.Take(maxNum).Select(t => new RunningServiceInfo
                {
                    Process = Application.Context.PackageName,
                    Service = new ComponentName(Application.Context.PackageName, t.FullName)
                }).ToList();
        }

        public class RunningServiceInfo : Java.Lang.Object
        {
            public string Process { get; set; }
            public ComponentName Service { get; set; }
        }
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 134217728 }

    public sealed class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Intent intent) { Intent = intent; }

        internal Intent Intent { get; }

        /// <summary>
        /// The context, request code and flags are ignored, and each call gives a new
        /// PendingIntent. Android instead hands back the existing one for an equal intent and
        /// request code, and updates its extras under UpdateCurrent.
        /// </summary>
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }

    public enum NotificationPriority { High = 1 }

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2 }

    public class Notification : Java.Lang.Object
    {
        public string ContentTitle { get; private set; }
        public string ContentText { get; private set; }
        public int SmallIcon { get; private set; }
        public bool Ongoing { get; private set; }
        public List<Action> Actions { get; } = new List<Action>();

        public class Builder
        {
            private readonly Notification _n = new Notification();

            public Builder(Context context) { }

            public Builder SetContentTitle(string title) { _n.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { _n.ContentText = text; return this; }
            public Builder SetSmallIcon(int icon) { _n.SmallIcon = icon; return this; }
            public Builder SetOngoing(bool ongoing) { _n.Ongoing = ongoing; return this; }
            public Builder AddAction(Action action) { _n.Actions.Add(action); return this; }
            /// <summary>
            /// These four setters do nothing here, so the timestamp setting, priority, sound and
            /// vibration defaults and auto-cancel are never kept on the Notification. Android's
            /// builder records each of them.
            /// </summary>
            public Builder SetShowWhen(bool show) => this;
            public Builder SetPriority(int pri) => this;
            public Builder SetDefaults(NotificationDefaults defaults) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Notification Build() => _n;
        }

        public class Action : Java.Lang.Object
        {
            public Action(int icon, string title, PendingIntent intent) { Icon = icon; Title = title; Intent = intent; }

            public int Icon { get; }
            public string Title { get; }
            public PendingIntent Intent { get; }

            public class Builder
            {
                private readonly int _icon;
                private readonly string _title;
                private readonly PendingIntent _intent;

                public Builder(int icon, string title, PendingIntent intent) { _icon = icon; _title = title; _intent = intent; }

                public Action Build() => new Action(_icon, _title, _intent);
            }
        }
    }

    /// <summary>
    /// Each notification posted goes to standard output as one line and is kept in Shown; the
    /// ones not cancelled are the active ones.
    /// </summary>
    public class NotificationManager : Java.Lang.Object
    {
        public static readonly List<StatusBarNotification> Shown = new List<StatusBarNotification>();

        private static readonly Dictionary<int, StatusBarNotification> Active = new Dictionary<int, StatusBarNotification>();

        public void Notify(int id, Notification notification)
        {
            var posted = new StatusBarNotification(id, notification);
            lock (Active) { Active[id] = posted; Shown.Add(posted); }
            Console.WriteLine("Notification " + id + ": " + notification.ContentTitle + ": " + notification.ContentText);
        }

        public void Cancel(int id)
        {
            lock (Active) Active.Remove(id);
        }

        public StatusBarNotification[] GetActiveNotifications()
        {
            lock (Active) return Active.Values.ToArray();
        }
    }
}

namespace Android.App.Usage
{
    public class NetworkStatsManager : Java.Lang.Object { }
}

namespace Android.Service.Notification
{
    public class StatusBarNotification : Java.Lang.Object
    {
        internal StatusBarNotification(int id, Android.App.Notification notification) { Id = id; Notification = notification; }

        public int Id { get; }

        public Android.App.Notification Notification { get; }
    }
}

namespace Android.Support.V4.App
{
    using Android.App;

    /// <summary>The support library's builder, here the same as the platform's.</summary>
    public class NotificationCompat : Java.Lang.Object
    {
        public class Builder : Notification.Builder
        {
            public Builder(Context context) : base(context) { }
        }

        public class Action : Notification.Action
        {
            public Action(int icon, string title, PendingIntent intent) : base(icon, title, intent) { }

            public new class Builder
            {
                private readonly Action _action;

                public Builder(int icon, string title, PendingIntent intent) { _action = new Action(icon, title, intent); }

                public Action Build() => _action;
            }
        }
    }
}
