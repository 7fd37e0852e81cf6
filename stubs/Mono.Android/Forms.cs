// Plain stand-in for Xamarin.Forms.Platform.Android, not the real thing: written for this project
// so that the Android head (003) runs off the phone. Forms.Init installs a headless platform: no
// views are drawn, but Xamarin.Forms gets its platform services, the main thread, alerts answered
// and Appearing/Disappearing sent to the pages as they become current, as a real platform does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Looper = global::Android.OS.Looper;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static readonly object AlertSubscriber = new object();

        public static bool IsInitialized { get; private set; }

        public static global::Android.Content.Context Context { get; private set; }

        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new Platform.Android.PlatformServices();
            Device.Info = new Platform.Android.PhoneInfo();
            // Always Phone, whereas Android's Forms.Init picks Tablet when the screen's smallest
            // width is large enough.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.ResourcesProvider>();
            if (!IsInitialized)
                MessagingCenter.Subscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName, Platform.Android.Platform.Answer);
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }

        public static int ToolbarResource { get; set; }

        /// <summary>Shows the application's MainPage and starts it (SendStart).</summary>
        protected void LoadApplication(Application application)
        {
            Application.SetCurrentApplication(application ?? throw new ArgumentNullException(nameof(application)));
            new Platform(application);
            application.SendStart();
        }
    }

    /// <summary>
    /// The headless platform: it shows the application's MainPage and its modal pages, and follows
    /// the NavigationPages, TabbedPages and FlyoutPages it shows, sending Disappearing to the page
    /// that stops being shown and Appearing to the one that is shown instead.
    /// </summary>
    public sealed class Platform : INavigation
    {
        private static readonly FieldInfo HasAppeared = typeof(Page).GetField("_hasAppeared", BindingFlags.NonPublic | BindingFlags.Instance);
        private readonly ConditionalWeakTable<Page, object> _followed = new ConditionalWeakTable<Page, object>();
        private readonly List<Page> _modals = new List<Page>();
        private Page _root;

        /// <summary>DisplayAlerts in the order shown.</summary>
        public static readonly List<AlertArguments> Alerts = new List<AlertArguments>();

        /// <summary>
        /// A test's answer to an alert: true for accept, false for cancel; null, or no hook, takes
        /// accept when there is one. A test may also answer with AlertArguments.SetResult first.
        /// </summary>
        public static Func<AlertArguments, bool?> AnswerAlert { get; set; }

        /// <summary>The innermost page shown: the one the user sees.</summary>
        public static Page CurrentPage { get; private set; }

        public static event EventHandler<Page> CurrentPageChanged;

        internal Platform(Application application)
        {
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    SetPage(application.MainPage);
            };
            SetPage(application.MainPage);
            application.NavigationProxy.Inner = this;
        }

        private Page Top => _modals.Count > 0 ? _modals[_modals.Count - 1] : _root;

        internal static void Answer(Page page, AlertArguments alert)
        {
            lock (Alerts) Alerts.Add(alert);
            bool accept = AnswerAlert?.Invoke(alert) ?? alert.Accept != null;
            Console.WriteLine("Alert: " + alert.Title + ": " + alert.Message + " [" + (accept ? alert.Accept : alert.Cancel) + "]");
            // Answered later on the main thread, as a tap would be.
            Device.BeginInvokeOnMainThread(() => alert.SetResult(accept));
        }

        private void SetPage(Page page)
        {
            if (page == _root)
                return;
            Hide(Top);
            _modals.Clear();
            _root = page;
            Show(page);
        }

        private void Show(Page page)
        {
            Prepare(page);
            Appear(page);
            var current = page;
            for (var top = Top; top != null; top = Shown(top).LastOrDefault())
                current = top;
            if (current != CurrentPage)
            {
                CurrentPage = current;
                CurrentPageChanged?.Invoke(this, current);
            }
        }

        private void Prepare(Page page)
        {
            if (page == null)
                return;
            page.IsPlatformEnabled = true;
            if ((page is IPageContainer<Page> || page is FlyoutPage) && !_followed.TryGetValue(page, out _))
            {
                _followed.Add(page, null);
                page.PropertyChanging += (s, e) => { if (Follows(page, e.PropertyName)) Hide(Child(page, e.PropertyName)); };
                page.PropertyChanged += (s, e) => { if (Follows(page, e.PropertyName)) Show(Child(page, e.PropertyName)); };
            }
            foreach (var child in Shown(page))
                Prepare(child);
        }

        private static bool Follows(Page page, string property) =>
            (property == "CurrentPage" || property == "Detail" || property == "Flyout") && (bool)HasAppeared.GetValue(page);

        private static Page Child(Page page, string property) =>
            property == "Detail" ? ((FlyoutPage)page).Detail : property == "Flyout" ? ((FlyoutPage)page).Flyout : ((IPageContainer<Page>)page).CurrentPage;

        /// <summary>The pages a shown page shows in turn: a FlyoutPage both its panes.</summary>
        private static IEnumerable<Page> Shown(Page page) =>
            page is FlyoutPage f ? new[] { f.Flyout, f.Detail }.Where(p => p != null)
            : page is IPageContainer<Page> c && c.CurrentPage != null ? new[] { c.CurrentPage }
            : Enumerable.Empty<Page>();

        private static void Appear(Page page)
        {
            if (page == null)
                return;
            page.SendAppearing();
            foreach (var child in Shown(page))
                Appear(child);
        }

        private static void Hide(Page page)
        {
            if (page == null)
                return;
            foreach (var child in Shown(page).Reverse())
                Hide(child);
            page.SendDisappearing();
        }

        public IReadOnlyList<Page> ModalStack => _modals.ToList();

        public IReadOnlyList<Page> NavigationStack => Top == null ? new List<Page>() : new List<Page> { Top };

        public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);

        public Task PushModalAsync(Page modal, bool animated)
        {
            Hide(Top);
            _modals.Add(modal);
            Show(modal);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var modal = _modals[_modals.Count - 1];
            _modals.RemoveAt(_modals.Count - 1);
            Hide(modal);
            Show(Top);
            return Task.FromResult(modal);
        }

        public Task PushAsync(Page page) => throw Global();
        public Task PushAsync(Page page, bool animated) => throw Global();
        public Task<Page> PopAsync() => throw Global();
        public Task<Page> PopAsync(bool animated) => throw Global();
        public Task PopToRootAsync() => throw Global();
        public Task PopToRootAsync(bool animated) => throw Global();
        public void InsertPageBefore(Page page, Page before) => throw Global();
        public void RemovePage(Page page) => throw Global();

        private static Exception Global() =>
            new InvalidOperationException("This navigation is not supported globally on Android, please use a NavigationPage.");
    }

    internal sealed class PlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => Looper.MyLooper() != Looper.MainLooper;

        /// <summary>
        /// Always Light, whereas Android's platform services read the system's night mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action, 0, null);

        public Ticker CreateTicker() => new MainThreadTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

        public string GetMD5Hash(string input) => GetHash(input);

        /// <summary>Android's sizes, in scaled pixels.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default, while Android's platform services map the named platform
        /// colors to real ones.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// Throws, unlike Android's platform services, which give the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the stand-in.");

        /// <summary>
        /// Only prints the URI; Android's platform services start an activity to view it.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("Open: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Looper.MainLooper.Post(() => { if (callback()) StartTimer(interval, callback); }, (long)interval.TotalMilliseconds, null);

        public void QuitApplication() { }

        /// <summary>Nothing is drawn, so nothing has a size of its own.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        private sealed class MainThreadTicker : Ticker
        {
            private Timer _timer;

            protected override void EnableTimer() =>
                _timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals(), 0, null), null, 16, 16);

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }
    }

    /// <summary>A 1080x1920 phone at 3x: 360x640 scaled.</summary>
    internal sealed class PhoneInfo : DeviceInfo
    {
        /// <summary>
        /// These sizes are fixed, unlike Android's device info, which reads the display and follows
        /// rotation.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    internal sealed class ResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// Gives an empty dictionary, so the Device.Styles keys resolve to nothing. Android's
        /// provider fills them with text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
