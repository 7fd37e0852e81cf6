/*
 * Drives the Android app end to end through AppHost, which runs UI work on the main thread, waits
 * for pages and conditions, hosts an in-process MQTT broker and queues whatever the app publishes.
 * Each test first calls AppHost.ResetAsync. It then either walks from the hub list to the settings
 * tabs or calls a service directly. Results are checked through controls, the database,
 * notifications, broker traffic and a local HTTP listener. The hub is the loopback address with
 * key "hub1", so discovery, HTTP and MQTT all meet on this machine.
 */
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net.Nsd;
using MQTTnet;
using MQTTnet.Server;
using Torbelix.Automation.Client;
using Torbelix.Automation.Client.Communication;
using Torbelix.Automation.Client.Communication.Mqtt;
using Torbelix.Automation.Client.Droid;
using Torbelix.Automation.Mobile.Client.Communication;
using Torbelix.Automation.Mobile.Client.Communication.Mqtt.Cloud;
using Torbelix.Automation.Mobile.Client.Communication.Mqtt.Local;
using Torbelix.Automation.Mobile.Client.Controls;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Mobile.Client.Views;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.Communication.Mqtt;
using Torbelix.Automation.Pcl.Common.IR.STB;
using Torbelix.Automation.Pcl.Common.Models;
using Torbelix.Automation.Pcl.Common.Mqtt.Messages;
using Xamarin.Forms;
using Xunit;
using App = Torbelix.Automation.Client.App;
using Application = Xamarin.Forms.Application;

namespace Torbelix.Automation.Tests.Droid
{
    /// <summary>
    /// The tests share static state through AppHost, App and DependencyService, which is why each
    /// one resets before it starts.
    /// </summary>
    public class SettingsAlertDiscoveryTests
    {
        /// <summary>
        /// The stored HubModel and the alert feedback topic both use this key, so they must stay
        /// the same for published alerts to reach the alert service.
        /// </summary>
        const string HubKey = "hub1";
        static readonly string HubIp = IPAddress.Loopback.ToString();

        /// <summary>Hub list -> hub -> Connect over WiFi -> menu Settings: the first tab, communication mode.</summary>
        static async Task<CommunicationModeSettingsPage> OpenSettingsAsync()
        {
            // Inserting the record and setting the page happen in one main-thread step. The list
            // may fill after the page appears, so the next line waits until lvHubs has at least
            // one item.
            await AppHost.OnMain(() =>
            {
                App.Database.InsertRecord(new HubModel { HubName = "Home", HubIpAddress = HubIp, HubKey = HubKey });
                Application.Current.MainPage = new NavigationPage(new HubListPage());
            });
            await AppHost.WaitFor(() => AppHost.Current is HubListPage p && AppHost.Find<ListView>(p, "lvHubs").ItemsSource.Cast<object>().Any());
            // Row 0 is expected to be the hub inserted above. Passing null as the group simulates
            // a plain tap.
            await AppHost.OnMain(() => AppHost.Find<ListView>(AppHost.Current, "lvHubs").NotifyRowTapped(0, null));
            var welcome = await AppHost.WaitForPage<WelcomePage>();
            // The button is found by its caption, so renaming "Connect over WiFi" breaks this
            // lookup.
            await AppHost.Tap(AppHost.All(welcome).OfType<Button>().First(b => b.Text == "Connect over WiFi"));
            await AppHost.WaitForPage<Dashboard>();
            await AppHost.OpenMenu("Settings");
            return await AppHost.WaitForPage<CommunicationModeSettingsPage>();
        }

        /// <summary>Publishes raw bytes as a device on the hub's broker.</summary>
        static Task PublishAsDevice(string topic, object message) =>
            AppHost.Broker.InjectApplicationMessage(new InjectedMqttApplicationMessage(
                new MqttApplicationMessageBuilder().WithTopic(topic).WithPayload(SerialisationUtility.ToBytes(message)).Build()) { SenderClientId = "device" });

        /// <summary>The next payload the app publishes on the topic, as JSON text.</summary>
        static string NextJsonOn(string topic)
        {
            // Each TryTake waits up to 10000 ms. Messages on other topics are taken and thrown
            // away, so a later call cannot see them. While unrelated traffic keeps arriving, the
            // wait can run past 10 s.
            while (AppHost.Published.TryTake(out var message, 10000))
                if (message.Topic == topic)
                    return Encoding.UTF8.GetString(message.Payload);
            // Reached only when the queue stays empty for a full 10 s window, for example
            // "dc2d/device/register" with nothing sent.
            throw new TimeoutException("Nothing published on " + topic);
        }

        /// <summary>
        /// Payloads are JSON text from NextJsonOn. The type parameter picks which message shape is
        /// read.
        /// </summary>
        static T Read<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);

        /// <summary>
        /// Shown is read under a lock on the list itself. Because repeated ids may appear,
        /// LastOrDefault returns the latest notification with that id, or null if there is none.
        /// </summary>
        static Android.Service.Notification.StatusBarNotification ShownNotification(int id)
        {
            lock (NotificationManager.Shown) return NotificationManager.Shown.LastOrDefault(n => n.Id == id);
        }

        /// <summary>
        /// Unlike ShownNotification, this asks for the notifications active now. It turns false
        /// once a notification is cancelled, while Shown keeps its history.
        /// </summary>
        static bool Active(int id) => new NotificationManager().GetActiveNotifications().Any(n => n.Id == id);

        /// <summary>
        /// Checks the switch, label, service type and device-setup tab in both modes, then checks
        /// that a mode set from outside the page flows back into it.
        /// </summary>
        [Fact]
        public async Task CommMode_SwitchSetsTheModeAndService_FollowsTheApp_DeviceSetupOffInCloud()
        {
            await AppHost.ResetAsync();
            var page = await OpenSettingsAsync();
            // The settings page is a child of a TabbedPage. Single throws unless that page has
            // exactly one DeviceDbSetupPage tab.
            var tabs = (TabbedPage)page.Parent;
            var dbPage = tabs.Children.OfType<DeviceDbSetupPage>().Single();
            var refresh = AppHost.Find<XLabs.Forms.Controls.ImageButton>(dbPage, "btnRefreshDatabase");
            var commSwitch = AppHost.Find<Switch>(page, "switchCommType");
            var label = AppHost.Find<Label>(page, "lblCommType");

            // The asserts run right after the toggle, so the mode and label must change within
            // that same main-thread call.
            await AppHost.OnMain(() => commSwitch.IsToggled = true);
            Assert.True(App.UseCloudComm);
            Assert.Equal("Cloud", label.Text);
            // In cloud mode the factory must return a cloud service that is already connected.
            var cloud = await AppHost.OnMain(() => CommFactory.GetMqttService());
            Assert.IsAssignableFrom<ICloudMqttService>(cloud);
            Assert.True(cloud.IsConnected);
            // The database tab is made current before its disabled state is checked. WaitFor
            // allows the change to land later.
            await AppHost.OnMain(() => tabs.CurrentPage = dbPage);
            await AppHost.WaitFor(() => !dbPage.IsEnabled && !refresh.IsEnabled);

            await AppHost.OnMain(() => commSwitch.IsToggled = false);
            Assert.False(App.UseCloudComm);
            Assert.Equal("Local", label.Text);
            Assert.IsAssignableFrom<ILocalMqttService>(await AppHost.OnMain(() => CommFactory.GetMqttService()));
            // Back in local mode, both the tab and its refresh button must be enabled again.
            await AppHost.WaitFor(() => dbPage.IsEnabled && refresh.IsEnabled);

            // A mode set elsewhere (WelcomePage's cloud route sets it) moves the switch and the label.
            await AppHost.OnMain(() => App.UseCloudComm = true);
            await AppHost.WaitFor(() => commSwitch.IsToggled && label.Text == "Cloud" && !dbPage.IsEnabled);

            // Opened again in cloud mode, the page shows that mode.
            await AppHost.OpenMenu("Settings");
            // again != page means the menu built a new settings page instead of reusing the old
            // one, so the switch state comes from the saved mode.
            await AppHost.WaitFor(() => AppHost.Current is CommunicationModeSettingsPage again && again != page);
            // Both values are read in one main-thread call and compared as a tuple.
            var shown = await AppHost.OnMain(() => (AppHost.Find<Switch>(AppHost.Current, "switchCommType").IsToggled, AppHost.Find<Label>(AppHost.Current, "lblCommType").Text));
            Assert.Equal((true, "Cloud"), shown);
            Assert.True(App.UseCloudComm);
        }

        /// <summary>
        /// Every alert built here has AlertState true and the same text. Only the device type,
        /// alert id and enable flag change.
        /// </summary>
        static EspDeviceAlertMessage Alert(DeviceType type, int id, bool enabled) => new EspDeviceAlertMessage
        {
            MessageType = DeviceMessageType.DeviceAlert, DeviceType = type, AlertId = id, EnableAlerts = enabled, AlertState = true, AlertMessage = "from the device"
        };

        /// <summary>
        /// Starts the alert service from its toggle, feeds device alerts over MQTT, checks the
        /// notifications, then stops the service.
        /// </summary>
        [Fact]
        public async Task AlertService_ToggleStartsIt_AlertsNotify_ToggleStopsIt()
        {
            await AppHost.ResetAsync();
            var page = await OpenSettingsAsync();
            var toggle = AppHost.Find<TorbelixToggleButton>(page, "BtnToggleAlertService");
            var manager = DependencyService.Get<IAlertServiceManager>();
            // Precondition: after the reset the service is not running.
            Assert.False(manager.IsAlertServiceRunning());

            await AppHost.Tap(toggle);
            // Id 10000 is the service's own notification, which must be ongoing while it runs.
            await AppHost.WaitFor(() => App.IsAlertServiceRunning && Active(10000));
            Assert.True(ShownNotification(10000).Notification.Ongoing);
            Assert.True(toggle.State);
            Assert.Equal("Stop", toggle.Text);
            Assert.True(manager.IsAlertServiceRunning());

            // The service subscribes as it starts; the laser repeats its alert until it is shown.
            var topic = MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_DeviceInfoFeedback, HubKey);
            // The retry loop below gives up after 10 s and republishes every 200 ms.
            var until = DateTime.UtcNow.AddSeconds(10);
            while (ShownNotification(901) == null)
            {
                Assert.True(DateTime.UtcNow < until, "No alert notification.");
                await AppHost.Publish(topic, Alert(DeviceType.ESP_LaserDevice, 901, true));
                await Task.Delay(200);
            }
            // Alert 902 has EnableAlerts false, so it must produce no notification, while 903 and
            // 904 do. Waiting for 904, the last one sent, before checking 902 relies on alerts
            // being handled in order.
            await AppHost.Publish(topic, Alert(DeviceType.ESP_GasLeakageDetector, 902, false));
            await AppHost.Publish(topic, Alert(DeviceType.ESP_GasLeakageDetector, 903, true));
            await AppHost.Publish(topic, Alert(DeviceType.ESP_SmokeDetector, 904, true));
            await AppHost.WaitFor(() => ShownNotification(904) != null);
            Assert.Null(ShownNotification(902));
            // Title and text depend on the device type, not on the alert message. The smoke
            // detector text is "Item detected!" as asserted.
            foreach (var (id, title, text) in new[] { (901, "Homewise Laser Security", "Laser security breached!"), (903, "Homewise Gas Detector", "Gas detected!"), (904, "Homewise Smoke Detector", "Item detected!") })
            {
                Assert.Equal(title, ShownNotification(id).Notification.ContentTitle);
                Assert.Equal(text, ShownNotification(id).Notification.ContentText);
            }

            // A second tap stops the service. Active(10000) going false shows its ongoing
            // notification was removed.
            await AppHost.Tap(toggle);
            await AppHost.WaitFor(() => !App.IsAlertServiceRunning && !Active(10000));
            Assert.False(toggle.State);
            Assert.False(manager.IsAlertServiceRunning());
        }

        /// <summary>
        /// NSD listener with empty callbacks. The same instance is later passed to
        /// UnregisterService, which uses it to identify the registration.
        /// </summary>
        class Registration : Java.Lang.Object, NsdManager.IRegistrationListener
        {
            public void OnServiceRegistered(NsdServiceInfo serviceInfo) { }
            public void OnServiceUnregistered(NsdServiceInfo serviceInfo) { }
        }

        [Fact]
        public async Task HubDiscovery_FindsTheHubAndAsksItsDeviceInfo_NullWithoutHubOrOnError()
        {
            await AppHost.ResetAsync();
            var nsd = (NsdManager)Android.App.Application.Context.GetSystemService(Context.NsdService);
            // Another service of the type is found first, and is still resolving when the hub is found.
            var other = new Registration();
            // Registered before the hub with the same service type, so the resolver must skip a
            // service that is not the hub.
            nsd.RegisterService(new NsdServiceInfo { ServiceName = "Printer", ServiceType = "_sshsvc._tcp", Port = 22 }, NsdProtocol.Dns, other);
            var hub = new Registration();
            nsd.RegisterService(new NsdServiceInfo { ServiceName = "GocHub", ServiceType = "_sshsvc._tcp", Port = 22 }, NsdProtocol.Dns, hub);
            try
            {
                // NewInstance gives this test its own resolver, and using disposes it at the end.
                using (var resolver = DependencyService.Get<IHubResolver>(DependencyFetchTarget.NewInstance))
                {
                    // RunContinuationsAsynchronously stops the test's continuation from running
                    // inside the resolver's callback.
                    var reported = new TaskCompletionSource<(string, string)>(TaskCreationOptions.RunContinuationsAsynchronously);
                    // The action is hooked before StartScan so that a fast result is not missed.
                    resolver.HookCompletedAction(() => reported.TrySetResult((resolver.HubName, resolver.HubIpAddress)));
                    resolver.StartScan();
                    // WaitAsync throws TimeoutException after 10 s. The expected name is "GocHub",
                    // not "Printer".
                    Assert.Equal(("GocHub", HubIp), await reported.Task.WaitAsync(TimeSpan.FromSeconds(10)));
                    resolver.StopScan();
                }
                // GetHubIp blocks for up to 5000 ms, so it runs on a pool thread.
                Assert.Equal(HubIp, await Task.Run(() => HubUtility.GetHubIp(5000)));

                using (var listener = new HttpListener())
                {
                    // The local service fetches device info over HTTP on port 8800 of the hub
                    // address.
                    listener.Prefixes.Add($"http://{HubIp}:8800/");
                    listener.Start();
                    var served = Task.Run(async () =>
                    {
                        var paths = new List<string>();
                        // The first request gets 200 and the second gets 500, both with the same
                        // valid body. The app must return null on 500 even though the body parses.
                        foreach (var status in new[] { 200, 500 })
                        {
                            var context = await listener.GetContextAsync();
                            paths.Add(context.Request.Url.AbsolutePath);
                            context.Response.StatusCode = status;
                            var body = SerialisationUtility.ToBytes(new TorbelixMqttMessage { MessageId = "m1", MessageType = TorbelixMqttMessageType.DeviceInfoReplied, Device = new DeviceInfo { UniqueId = "esp1" } });
                            await context.Response.OutputStream.WriteAsync(body);
                            context.Response.Close();
                        }
                        return paths;
                    });
                    var info = await CommServiceFactory.GetLocalService().GetDeviceInfo();
                    Assert.Equal("m1", info.MessageId);
                    Assert.Equal(TorbelixMqttMessageType.DeviceInfoReplied, info.MessageType);
                    Assert.Equal("esp1", info.Device.UniqueId);
                    // This is the second request, answered with 500.
                    Assert.Null(await CommServiceFactory.GetLocalService().GetDeviceInfo());
                    // Both calls must have requested /api/getdeviceinfo.
                    Assert.Equal(new[] { "/api/getdeviceinfo", "/api/getdeviceinfo" }, await served);
                }
            }
            finally
            {
                // Unregistering in finally keeps these services from leaking into later tests, and
                // it leaves no hub for the check below.
                nsd.UnregisterService(hub);
                nsd.UnregisterService(other);
            }

            var watch = Stopwatch.StartNew();
            // With no hub registered, GetHubIp returns null.
            Assert.Null(await Task.Run(() => HubUtility.GetHubIp(1000)));
            // The 900 to 5000 ms range shows it waited about its 1000 ms timeout instead of
            // failing at once.
            Assert.InRange(watch.ElapsedMilliseconds, 900, 5000);
        }

        /// <summary>
        /// Exercises the direct device link: requests and commands it publishes, replies it
        /// handles, and its restart after the broker drops it.
        /// </summary>
        [Fact]
        public async Task DirectDeviceLink_PublishesCommands_RestoresDevices_RestartsWhenDropped()
        {
            await AppHost.ResetAsync();
            await AppHost.OnMain(() =>
            {
                var hub = new HubModel { HubName = "Home", HubIpAddress = HubIp, HubKey = HubKey };
                App.Database.InsertRecord(hub);
                // SelecedHub is set to the stored hub for the link to use.
                App.SelecedHub = hub;
            });
            // Client ids taken before Start, so that later only the link's own clients are
            // disconnected.
            var before = (await AppHost.Broker.GetClientsAsync()).Select(c => c.Id).ToList();
            var link = LocalCommunicationService.Instance;
            var received = new List<TorbelixMqttMessage>();
            var closed = 0;
            link.MqttMsgReceived += (s, m) => { lock (received) received.Add(m); };
            link.ConnectionClosed += (s, e) => closed++;
            // Start reports success as a bool and is called on the main thread.
            Assert.True(await AppHost.OnMain(() => link.Start(HubIp)));

            await AppHost.OnMain(() => link.SendDeviceRegRequest());
            // The app publishes on "dc2d/..." topics, and devices answer on "d2dc/...".
            var request = Read<TorbelixMqttMessage>(NextJsonOn("dc2d/device/register"));
            Assert.Equal(TorbelixMqttMessageType.DeviceRegRequested, request.MessageType);
            // This ClientId identifies the app in later messages and is matched against reply
            // destinations.
            Assert.False(string.IsNullOrEmpty(request.ClientId));

            await AppHost.OnMain(() => link.SendRoomDevicesInfoRequest(new[] { new DeviceModel { UniqueId = "esp1" } }));
            var infoRequest = Read<TorbelixMqttMessage>(NextJsonOn("dc2d/device/info"));
            // The info request carries the same ClientId, and its destination is the device's
            // UniqueId.
            Assert.Equal((TorbelixMqttMessageType.DeviceInfoRequested, request.ClientId, "esp1"), (infoRequest.MessageType, infoRequest.ClientId, infoRequest.DestinationId));

            await AppHost.OnMain(() => link.SetOnOffCommand(new DevicePointModel { DeviceName = "lamp", Pin = 2, State = true, PointType = DevicePointType.On_Off }));
            var onOff = Read<TorbelixMqttMessage>(NextJsonOn("dc2d/device/command"));
            var point = onOff.Device.PointInfos.Single();
            Assert.Equal((TorbelixMqttMessageType.DeviceCommand, "lamp", 2, true, DevicePointType.On_Off), (onOff.MessageType, point.DeviceName, point.Pin, point.State, point.PointType));

            // PointType is not set on the model, yet the published point must be Dimmer, so
            // SetDimmerCommand sets it.
            await AppHost.OnMain(() => link.SetDimmerCommand(new DevicePointModel { DeviceName = "lamp", Pin = 3, DimmerSteps = 5 }));
            point = Read<TorbelixMqttMessage>(NextJsonOn("dc2d/device/command")).Device.PointInfos.Single();
            Assert.Equal((DevicePointType.Dimmer, 3, 5), (point.PointType, point.Pin, point.DimmerSteps));

            await AppHost.OnMain(() => link.SendIrCode(new uint[] { 1, 2, 3 }, StbIRProtocolType.RC6, "stb1", 32));
            var ir = Read<TorbelixEspIrMessage>(NextJsonOn("dc2d/device/command"));
            // An IR code goes out on the same command topic, addressed to "stb1" with protocol and
            // bit count kept.
            Assert.Equal((TorbelixMqttMessageType.DeviceCommand, "stb1", request.ClientId, StbIRProtocolType.RC6, 32), (ir.MessageType, ir.DestinationId, ir.ClientId, ir.Protocol, ir.Bits));
            Assert.Equal(new uint[] { 1, 2, 3 }, ir.Code);

            // Replies: one for another app is dropped, one for this app saves its device; others are passed on.
            TorbelixMqttMessage Reply(string to, string id) => new TorbelixMqttMessage
            {
                MessageType = TorbelixMqttMessageType.DeviceRegReplied, DestinationId = to,
                Device = new DeviceInfo { UniqueId = id, HostName = id, DeviceType = DeviceType.ESP_HP_OnOff, PointInfos = new[] { new DevicePointInfo { DeviceName = id, Pin = 1, IsActive = true, PointType = DevicePointType.On_Off } } }
            };
            await PublishAsDevice("d2dc/device/register", Reply("another-app", "esp-other"));
            // The destination is the app's id in upper case, so the match must ignore case. This
            // reply stores esp-mine.
            await PublishAsDevice("d2dc/device/register", Reply(request.ClientId.ToUpperInvariant(), "esp-mine"));
            await PublishAsDevice("d2dc/device/point/stateinfo", new TorbelixMqttMessage { MessageId = "state1", MessageType = TorbelixMqttMessageType.DeviceStateInfo });
            // The state message was published last, so waiting for it also lets the two replies
            // before it be handled.
            await AppHost.WaitFor(() => { lock (received) return received.Any(m => m.MessageId == "state1"); });
            await AppHost.WaitFor(() => { lock (Xamarin.Forms.Platform.Android.Platform.Alerts) return Xamarin.Forms.Platform.Android.Platform.Alerts.Any(a => a.Message == "Devices restored successfully."); });
            Assert.NotNull(App.Database.GetRecord<DeviceModel>(d => d.UniqueId == "esp-mine"));
            Assert.Null(App.Database.GetRecord<DeviceModel>(d => d.UniqueId == "esp-other"));
            // Registration replies are consumed by the link and never raised through
            // MqttMsgReceived.
            Assert.DoesNotContain(received, m => m.MessageType == TorbelixMqttMessageType.DeviceRegReplied);

            // The broker drops the link's two clients: it starts again and says so.
            foreach (var client in (await AppHost.Broker.GetClientsAsync()).Where(c => !before.Contains(c.Id)))
                await client.DisconnectAsync();
            // Dropping both clients must raise ConnectionClosed exactly once.
            await AppHost.WaitFor(() => closed == 1);
            await AppHost.OnMain(() => link.SendDeviceRegRequest());
            var again = Read<TorbelixMqttMessage>(NextJsonOn("dc2d/device/register"));
            // After the restart, the link sends a register request with a new ClientId.
            Assert.NotEqual(request.ClientId, again.ClientId);
            await AppHost.OnMain(() => link.Stop());
        }

        /// <summary>
        /// Every MQTT client kind must return false from Start when the broker refuses, rather than
        /// throw.
        /// </summary>
        [Fact]
        public async Task MqttClients_StartFalseWhenTheBrokerRefuses()
        {
            await AppHost.ResetAsync();
            // Rejects every connection attempt with a bad credentials code while attached.
            Func<ValidatingConnectionEventArgs, Task> refuse = e =>
            {
                e.ReasonCode = MQTTnet.Protocol.MqttConnectReasonCode.BadUserNameOrPassword;
                return Task.CompletedTask;
            };
            // Detached in finally so that later tests can connect again.
            AppHost.Broker.ValidatingConnectionAsync += refuse;
            try
            {
                // Each call gets a fresh client, with and without credentials, and all three must
                // fail.
                Assert.False(DependencyService.Get<IMqttCommClient>(DependencyFetchTarget.NewInstance).Start(HubIp, "user", "wrong"));
                Assert.False(DependencyService.Get<IMqttCommClient>(DependencyFetchTarget.NewInstance).Start(HubIp));
                Assert.False(DependencyService.Get<Client.IMqttClient>(DependencyFetchTarget.NewInstance).Start(HubIp));
            }
            finally
            {
                AppHost.Broker.ValidatingConnectionAsync -= refuse;
            }
        }

        /// <summary>
        /// Checks the native network service's WiFi flags and its TCP reachability probe.
        /// </summary>
        [Fact]
        public async Task NetworkInfo_ReportsWifiEnabledAndConnected_AndWhetherAHubAnswers()
        {
            await AppHost.ResetAsync();
            var info = NetworkService.Instance.NativeNetworkInfoService;
            Assert.IsType<NetworkInfoService>(info);
            Assert.True(info.IsWifiEnabled);
            Assert.True(info.IsWifiConnected);

            // Port 0 asks the OS for a free port, and stopping the listener leaves nothing on it,
            // so closedPort refuses connections.
            var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var closedPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // 1883 is the standard MQTT port, and it must answer here.
            Assert.True(await info.IsHubReachable(HubIp, 1883));
            Assert.False(await info.IsHubReachable(HubIp, closedPort));
        }
    }
}
