using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using MQTTnet;
using MQTTnet.Server;
using Torbelix.Automation.Client;
using Torbelix.Automation.Client.Droid;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Mobile.Client.Views;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Xamarin.Forms;
using Xunit;
using Platform = Xamarin.Forms.Platform.Android.Platform;

// One app process, one broker on 127.0.0.1:1883, one database: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Torbelix.Automation.Tests.Droid
{
    /// <summary>
    /// Starts the app once per test run as Android would (ActivityThread.Main -> MainActivity), with
    /// HOME in a temporary folder and an MQTT broker in process, and gives the tests the main
    /// thread, the broker's traffic and a way back to the hub list.
    /// </summary>
    public static class AppHost
    {
        static readonly Lazy<Task> Started = new Lazy<Task>(StartAsync);
        /// <summary>The hub's broker, in process.</summary>
        public static MqttServer Broker { get; private set; }

        /// <summary>Every message published to the broker, by anyone, in order.</summary>
        public static readonly BlockingCollection<(string Topic, byte[] Payload)> Published = new BlockingCollection<(string, byte[])>();

        static async Task StartAsync()
        {
            var home = Path.Combine(Path.GetTempPath(), "torbelix-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);

            Broker = new MqttServerFactory().CreateMqttServer(new MqttServerOptionsBuilder()
                .WithDefaultEndpoint().WithDefaultEndpointBoundIPAddress(IPAddress.Loopback).WithDefaultEndpointPort(1883).Build());
            Broker.InterceptingPublishAsync += e =>
            {
                Published.Add((e.ApplicationMessage.Topic, e.ApplicationMessage.Payload.ToArray()));
                return Task.CompletedTask;
            };
            await Broker.StartAsync();

            new Thread(() => ActivityThread.Main(typeof(MainActivity))) { IsBackground = true, Name = "main" }.Start();
            while (!Forms.IsInitialized)
                await Task.Delay(20);
            await WaitFor(() => Platform.CurrentPage is HubListPage);
        }

        /// <summary>Starts the app if needed, then brings it back to the hub list with nothing saved.</summary>
        public static async Task ResetAsync()
        {
            await Started.Value;
            await OnMain(() =>
            {
                App.UseCloudComm = false;
                foreach (var clean in new Action[] { () => App.Database.DeleteAll<HubModel>(), () => App.Database.DeleteAll<RoomModel>(), () => App.Database.CleanDevices() })
                    clean();
                Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new HubListPage());
            });
            await WaitFor(() => Platform.CurrentPage is HubListPage);
            Platform.AnswerAlert = null;
            lock (Android.Widget.Toast.Shown) Android.Widget.Toast.Shown.Clear();
            while (Published.TryTake(out _)) { }
        }

        public static Page Current => Platform.CurrentPage;

        public static Task OnMain(Action action) => OnMain(() => { action(); return Task.FromResult(0); });

        public static Task OnMain(Func<Task> action) => OnMain(async () => { await action(); return 0; });

        /// <summary>Runs the action on the app's main thread, as a user's tap would.</summary>
        public static Task<T> OnMain<T>(Func<Task<T>> action)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Device.BeginInvokeOnMainThread(async () =>
            {
                try { done.SetResult(await action()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }

        public static Task<T> OnMain<T>(Func<T> func) => OnMain(() => Task.FromResult(func()));

        /// <summary>Polls, on the main thread, until the condition holds; fails after the timeout.</summary>
        public static async Task WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!await OnMain(condition))
            {
                Assert.True(DateTime.UtcNow < until, "Timed out waiting for the app.");
                await Task.Delay(50);
            }
        }

        public static async Task<TPage> WaitForPage<TPage>() where TPage : Page
        {
            await WaitFor(() => Current is TPage);
            return (TPage)Current;
        }

        public static Task WaitForToast(string text) =>
            WaitFor(() => { lock (Android.Widget.Toast.Shown) return Android.Widget.Toast.Shown.Any(t => t.StartsWith(text)); });

        /// <summary>Publishes to the broker as the hub or a device would.</summary>
        public static Task Publish(string topic, DeviceMessageBase message) =>
            Broker.InjectApplicationMessage(new InjectedMqttApplicationMessage(
                new MqttApplicationMessageBuilder().WithTopic(topic).WithPayload(message.ToBytes()).Build()) { SenderClientId = "hub" });

        /// <summary>The next message the app publishes on the topic, read as the hub reads it.</summary>
        public static DeviceMessageBase NextOn(string topic, int timeoutMs = 10000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (Published.TryTake(out var message, Math.Max(0, (int)(until - DateTime.UtcNow).TotalMilliseconds)))
            {
                if (message.Topic == topic)
                    return message.Payload.ToDeviceMessageBase();
            }
            return null;
        }

        /// <summary>The element and everything below it, as the page holds them.</summary>
        public static IEnumerable<Element> All(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(All));

        /// <summary>
        /// Saves a hub at 127.0.0.1, selects it for local use as WelcomePage does, lets setup fill
        /// the database, then shows MainPage and waits for its Dashboard.
        /// </summary>
        public static async Task<HubModel> ConnectLocallyAsync(string hubKey, Action<HubModel> setup = null)
        {
            var hub = new HubModel { HubName = "Home", HubIpAddress = "127.0.0.1", HubKey = hubKey };
            await OnMain(() =>
            {
                App.Database.InsertRecord(hub);
                App.SelecedHub = hub;
                App.UseCloudComm = false;
                setup?.Invoke(hub);
                Xamarin.Forms.Application.Current.MainPage = new MainPage();
            });
            await WaitForPage<Dashboard>();
            return hub;
        }

        /// <summary>Everything below the element, of the type.</summary>
        public static IEnumerable<T> All<T>(Element root) => All(root).Skip(1).OfType<T>();

        /// <summary>Taps the button on the main thread.</summary>
        public static Task Tap(Button button) => OnMain(() => ((IButtonController)button).SendClicked());

        /// <summary>Activates a toolbar or context menu item on the main thread.</summary>
        public static Task Activate(MenuItem item) => OnMain(() => ((IMenuItemController)item).Activate());

        /// <summary>Selects the main menu's item with the title, as a tap in the menu would.</summary>
        public static Task OpenMenu(string title) => OnMain(() =>
        {
            var menu = ((MasterPage)((MainPage)Xamarin.Forms.Application.Current.MainPage).Master).MenuListView;
            menu.SelectedItem = ((IEnumerable<TorbelixMenuItem>)menu.ItemsSource).Single(m => m.Title == title);
        });

        /// <summary>Finds a named element of the page, as its XAML declares it.</summary>
        public static T Find<T>(Element page, string name) where T : Element => page.FindByName<T>(name);
    }
}
