// Plain stand-in for Android (Android.Runtime, Android.Util, Android.Views, Android.Widget,
// Android.Graphics, Android.Content.Res, Android.Telephony), not the real thing: written for this
// project so that the Android head (003) builds and runs off the phone. Only the members 003 uses.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;

namespace Android
{
    /// <summary>Android's own resources.</summary>
    public sealed class Resource
    {
        public sealed class Drawable
        {
            public const int IcMediaPause = 17301539;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        /// <summary>Nothing to do: the ids in Resource.Designer.cs are the final ones here.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    /// <summary>Logcat: each line goes to standard output and is kept in Lines.</summary>
    public static class Log
    {
        public static readonly List<string> Lines = new List<string>();

        public static int Info(string tag, string msg)
        {
            var line = "I/" + tag + ": " + msg;
            lock (Lines) Lines.Add(line);
            Console.WriteLine(line);
            return 0;
        }
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object { }
}

namespace Android.Widget
{
    public class TextView : Android.Views.View
    {
        public TextView(Context context) { }

        public string Text { get; set; } = "";

        public Android.Graphics.Typeface Typeface { get; set; }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    /// <summary>Each toast shown goes to standard output as one line and is kept in Shown.</summary>
    public class Toast : Java.Lang.Object
    {
        public static readonly List<string> Shown = new List<string>();

        private readonly string _text;

        private Toast(string text) { _text = text; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show()
        {
            lock (Shown) Shown.Add(_text);
            Console.WriteLine("Toast: " + _text);
        }
    }
}

namespace Android.Graphics
{
    public class Typeface : Java.Lang.Object
    {
        public static Typeface CreateFromAsset(AssetManager mgr, string path) => new Typeface();
    }
}

namespace Android.Content.Res
{
    public sealed class AssetManager : Java.Lang.Object { }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object { }
}
