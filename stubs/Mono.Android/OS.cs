// Plain stand-in for Android (Android.OS), not the real thing: written for this project so that
// the Android head (003) builds and runs off the phone. Only the members 003 uses, and the main
// looper that the stand-in's Xamarin.Forms platform posts to.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public interface IBinder { }

    public enum BuildVersionCodes { Lollipop = 21, M = 23 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in is a Marshmallow (API 23) phone.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.M;
        }
    }

    public static class Process
    {
        public static int MyPid() => Environment.ProcessId;

        public static void KillProcess(int pid) => System.Diagnostics.Process.GetProcessById(pid).Kill();
    }

    /// <summary>
    /// The main thread's message queue, the only looper of the stand-in. The thread that calls
    /// PrepareMainLooper and then Loop (ActivityThread.Main does both) becomes the app's main
    /// thread; messages run there one at a time, in order of due time, until Quit.
    /// </summary>
    public sealed class Looper
    {
        private readonly List<(long Due, long Seq, Action Run, object Token)> _queue = new List<(long, long, Action, object)>();
        private long _seq;
        private bool _quit;

        private Looper() { }

        public static Looper MainLooper { get; } = new Looper();

        public Thread Thread { get; private set; }

        public static Looper MyLooper() => MainLooper.Thread == Thread.CurrentThread ? MainLooper : null;

        public static void PrepareMainLooper()
        {
            if (MainLooper.Thread != null)
                throw new InvalidOperationException("The main Looper has already been prepared.");
            MainLooper.Thread = Thread.CurrentThread;
            // As on the phone, awaits that start on the main thread resume on it.
            SynchronizationContext.SetSynchronizationContext(new MainThreadContext());
        }

        public static void Loop()
        {
            var looper = MyLooper() ?? throw new InvalidOperationException("No Looper; Looper.prepare() wasn't called on this thread.");
            looper.Run();
        }

        public void Quit()
        {
            lock (_queue) { _quit = true; Monitor.PulseAll(_queue); }
        }

        internal void Post(Action action, long delayMillis, object token)
        {
            lock (_queue)
            {
                _queue.Add((Environment.TickCount64 + Math.Max(0, delayMillis), _seq++, action, token));
                Monitor.PulseAll(_queue);
            }
        }

        internal void Remove(Action action, object token)
        {
            lock (_queue) _queue.RemoveAll(m => m.Run == action && m.Token == token);
        }

        private void Run()
        {
            while (true)
            {
                Action next;
                lock (_queue)
                {
                    while (true)
                    {
                        if (_quit) return;
                        int first = -1;
                        for (int i = 0; i < _queue.Count; i++)
                            if (first < 0 || (_queue[i].Due, _queue[i].Seq).CompareTo((_queue[first].Due, _queue[first].Seq)) < 0)
                                first = i;
                        long wait = first < 0 ? Timeout.Infinite : _queue[first].Due - Environment.TickCount64;
                        if (first >= 0 && wait <= 0)
                        {
                            next = _queue[first].Run;
                            _queue.RemoveAt(first);
                            break;
                        }
                        Monitor.Wait(_queue, (int)Math.Min(wait, int.MaxValue));
                    }
                }
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    // As on the phone, an exception on the main thread ends the app.
                    Console.Error.WriteLine("E/AndroidRuntime: FATAL EXCEPTION: main\n" + e);
                    throw;
                }
            }
        }

        private sealed class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainLooper.Post(() => d(state), 0, null);

            public override void Send(SendOrPostCallback d, object state)
            {
                if (MyLooper() != null) { d(state); return; }
                using (var done = new ManualResetEventSlim())
                {
                    MainLooper.Post(() => { try { d(state); } finally { done.Set(); } }, 0, null);
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper _looper;

        /// <summary>The stand-in has one looper, the main thread's.</summary>
        public Handler() : this(Looper.MainLooper) { }

        public Handler(Looper looper) { _looper = looper; }

        public bool PostDelayed(Action action, long delayMillis)
        {
            _looper.Post(action, delayMillis, this);
            return true;
        }

        public void RemoveCallbacks(Action action) => _looper.Remove(action, this);
    }
}
