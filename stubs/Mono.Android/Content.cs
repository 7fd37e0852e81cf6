// Plain stand-in for Android (Android.Content, Android.Content.PM), not the real thing: written for
// this project so that the Android head (003) builds and runs off the phone. Only the members 003
// uses: system services, and started services run through their lifecycle on the main looper.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.OS;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string NotificationService = "notification";
        public const string WifiService = "wifi";
        public const string TelephonyService = "phone";
        public const string NsdService = "servicediscovery";

        /// <summary>The services started and not yet stopped, by class.</summary>
        internal static readonly Dictionary<Type, Android.App.Service> Running = new Dictionary<Type, Android.App.Service>();

        private static readonly Lazy<string> Package = new Lazy<string>(() =>
        {
            // Android takes the app's package, and so its process name, from the manifest.
            var manifest = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            return File.Exists(manifest)
                ? (string)XDocument.Load(manifest).Root.Attribute("package")
                : Assembly.GetEntryAssembly()?.GetName().Name;
        });

        public string PackageName => Package.Value;

        public Context ApplicationContext => Application.Context;

        public Android.Content.Res.AssetManager Assets { get; } = new Android.Content.Res.AssetManager();

        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ActivityService: return new ActivityManager();
                case NotificationService: return new NotificationManager();
                case WifiService: return new Android.Net.Wifi.WifiManager();
                case TelephonyService: return new Android.Telephony.TelephonyManager();
                case NsdService: return new Android.Net.Nsd.NsdManager();
                case "connectivity": return new Android.Net.ConnectivityManager();
                case "netstats": return new Android.App.Usage.NetworkStatsManager();
                default: return null;
            }
        }

        /// <summary>
        /// As on the phone, the service is created (OnCreate, once) and handed the intent
        /// (OnStartCommand) later, on the main thread.
        /// </summary>
        public ComponentName StartService(Intent service)
        {
            Android.App.Service s;
            lock (Running)
                if (!Running.TryGetValue(service.Component, out s))
                    Running[service.Component] = s = (Android.App.Service)Activator.CreateInstance(service.Component);
            Looper.MainLooper.Post(() =>
            {
                if (!s.Created) { s.Created = true; s.OnCreate(); }
                s.OnStartCommand(service, 0, ++s.LastStartId);
            }, 0, null);
            return new ComponentName(PackageName, service.Component.FullName);
        }

        /// <summary>True when the service was running; its OnDestroy follows on the main thread.</summary>
        public bool StopService(Intent service) => Stop(service.Component, null);

        internal static bool Stop(Type type, Android.App.Service only)
        {
            Android.App.Service s;
            lock (Running)
            {
                if (!Running.TryGetValue(type, out s) || (only != null && only != s))
                    return false;
                Running.Remove(type);
            }
            Looper.MainLooper.Post(() => { if (s.Created) s.OnDestroy(); }, 0, null);
            return true;
        }
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }

        public string PackageName { get; }

        public string ClassName { get; }
    }

    [Flags]
    public enum ActivityFlags { ClearTask = 32768, SingleTop = 536870912 }

    public class Intent : Java.Lang.Object
    {
        public Intent(Context packageContext, Type type) { Component = type; }

        internal Type Component { get; }

        public string Action { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }

        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }

    public enum ScreenOrientation { Portrait = 1 }
}
