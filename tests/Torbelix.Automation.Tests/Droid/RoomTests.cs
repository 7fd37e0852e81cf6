/*
 * Tests the device database refresh, the rooms editor, room editing, the dashboard and the room
 * controller page while the app is connected locally with the key hub1. Each test resets through
 * AppHost.ResetAsync and seeds rooms and devices in the setup callback given to
 * ConnectLocallyAsync. It then drives pages with AppHost helpers such as Tap, Activate,
 * WaitForPage and WaitForToast. Outgoing MQTT requests are read with AppHost.NextOn on topics
 * built by MqttTopics.ToMqttTopic, and hub replies are injected with AppHost.Publish. AddDevice
 * saves devices in the same DeviceInfo form the replies use, and Stored reads them back by host
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torbelix.Automation.Client;
using Torbelix.Automation.Client.Communication.Mqtt;
using Torbelix.Automation.Client.Views.DeviceUserControls;
using Torbelix.Automation.Mobile.Client.Controls;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Mobile.Client.Views;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.Communication.Mqtt;
using Torbelix.Automation.Pcl.Common.Models;
using Xamarin.Forms;
using Xunit;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace Torbelix.Automation.Tests.Droid
{
    /// <summary>Device database refresh, rooms editor, room editing and the dashboard.</summary>
    public class RoomTests
    {
        /// <summary>
        /// Every topic and the connected hub are built from this key.
        /// </summary>
        const string HubKey = "hub1";

        /// <summary>
        /// The tests do their seeding in setup, and the dashboard test reads the seeded rooms as
        /// soon as this returns.
        /// </summary>
        static Task<HubModel> ConnectLocallyAsync(Action<HubModel> setup = null) => AppHost.ConnectLocallyAsync(HubKey, setup);

        /// <summary>Stores a device of the selected hub as the hub's reply would, optionally in a room.</summary>
        static DeviceModel AddDevice(string host, DeviceType type, int roomId, params DevicePointType[] points)
        {
            // Pins start at 1 here, so a device's first point has Pin 1, which the point-name
            // check in the room edit test relies on.
            App.Database.SaveDevice(new DeviceInfo
            {
                HostName = host, UniqueId = "u-" + host, DeviceType = type,
                PointInfos = points.Select((p, i) => new DevicePointInfo { PointType = p, Pin = i + 1, IsActive = true }).ToList()
            });
            // The device is read back by host name to get the stored record with its Id.
            var device = Stored(host);
            // A room id of 0 or less leaves the device in no room. Otherwise the room is set by an
            // update after the save.
            if (roomId > 0)
            {
                device.RoomId = roomId;
                App.Database.UpdateRecord(device);
            }
            return device;
        }

        static DeviceModel Stored(string host) => App.Database.GetRecord<DeviceModel>(d => d.HostName == host);

        /// <summary>
        /// The room is inserted directly, and the caller reads room.Id from the same object
        /// afterwards.
        /// </summary>
        static RoomModel AddRoom(string name, HubModel hub)
        {
            var room = new RoomModel { Name = name, HubModelId = hub.Id };
            App.Database.InsertRecord(room);
            return room;
        }

        /// <summary>
        /// Taps the first button anywhere under page whose Text equals text exactly.
        /// </summary>
        static Task Click(Element page, string text) => AppHost.Tap(AppHost.All<Button>(page).First(b => b.Text == text));

        /// <summary>
        /// Cells come from TemplatedItems, so the index is a row in the list's current order.
        /// </summary>
        static Cell CellAt(ListView list, int index) => ((ITemplatedItemsView<Cell>)list).TemplatedItems[index];

        /// <summary>
        /// Only looks up the menu item; the caller activates it through AppHost.Activate.
        /// </summary>
        static Task<MenuItem> ContextAction(ListView list, int index, string text) =>
            AppHost.OnMain(() => CellAt(list, index).ContextActions.First(m => m.Text == text));

        /// <summary>
        /// Unlike the Tap in PagesAndStoreTests, this passes the row's real cell along with the
        /// tap.
        /// </summary>
        static Task Tap(ListView list, int index) => AppHost.OnMain(() => ((IListViewController)list).NotifyRowTapped(index, CellAt(list, index)));

        /// <summary>
        /// Takes a copy of ItemsSource inside OnMain, so later changes need a new call.
        /// </summary>
        static Task<List<T>> Items<T>(ListView list) => AppHost.OnMain(() => ((IEnumerable<T>)list.ItemsSource).ToList());

        [Fact]
        public async Task RefreshDeviceDatabase_AsksToCleanRequestsAndSavesRepliesForThisClient()
        {
            await AppHost.ResetAsync();
            // An old device is stored before connecting, and the No answer below must keep it.
            var hub = await ConnectLocallyAsync(h => AddDevice("old", DeviceType.ESP_HP_OnOff, 0, DevicePointType.On_Off));
            // The refresh request is expected on this topic.
            var requestTopic = MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_DeviceRegistrationReq, HubKey);
            await AppHost.OpenMenu("Settings");
            var mode = await AppHost.WaitForPage<CommunicationModeSettingsPage>();
            var tabs = (TabbedPage)mode.Parent;
            // The alert count before any tap; later checks compare with it to count the
            // confirmation prompts.
            var alerts = Platform.Alerts.Count;

            // Cloud mode: the button does nothing.
            await AppHost.OnMain(() => AppHost.Find<Switch>(mode, "switchCommType").IsToggled = true);
            // Turning the switch on sets cloud mode, which shows in App.UseCloudComm.
            Assert.True(App.UseCloudComm);
            await AppHost.OnMain(() => tabs.CurrentPage = tabs.Children[1]);
            var page = await AppHost.WaitForPage<DeviceDbSetupPage>();
            var refresh = AppHost.Find<Button>(page, "btnRefreshDatabase");
            await AppHost.Tap(refresh);
            // In cloud mode, no request appears within one second and no alert is added.
            Assert.Null(AppHost.NextOn(requestTopic, 1000));
            Assert.Equal(alerts, Platform.Alerts.Count);

            // Local again. No keeps the saved devices and still asks the hub.
            await AppHost.OnMain(() => tabs.CurrentPage = tabs.Children[0]);
            await AppHost.OnMain(() => AppHost.Find<Switch>(mode, "switchCommType").IsToggled = false);
            await AppHost.OnMain(() => tabs.CurrentPage = tabs.Children[1]);
            // Back in local mode, the button must be enabled before it is tapped.
            await AppHost.WaitFor(() => refresh.IsEnabled);
            // The next confirmation is answered with No.
            Platform.AnswerAlert = a => false;
            await AppHost.Tap(refresh);
            var request = AppHost.NextOn(requestTopic);
            // The request is a ManagedDeviceMessage of type DeviceRegRequested, and exactly one
            // alert, the clean-up prompt, was added.
            Assert.IsType<ManagedDeviceMessage>(request);
            Assert.Equal(DeviceMessageType.DeviceRegRequested, request.MessageType);
            Assert.Equal(alerts + 1, Platform.Alerts.Count);
            // The No answer kept the old device.
            Assert.NotNull(await AppHost.OnMain(() => Stored("old")));

            // Yes empties devices and points.
            Platform.AnswerAlert = null;
            await AppHost.Tap(refresh);
            request = AppHost.NextOn(requestTopic);
            Assert.Equal(DeviceMessageType.DeviceRegRequested, request.MessageType);
            // Devices and points are both empty before any reply arrives.
            Assert.Empty(await AppHost.OnMain(() => App.Database.GetAllRecords<DeviceModel>()));
            Assert.Empty(await AppHost.OnMain(() => App.Database.GetAllRecords<DevicePointModel>()));

            // The hub's replies: one for another client, then three for this one.
            var replyTopic = MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_DeviceRegistrationReply, HubKey);
            // Each reply device has two points, pins 1 and 2, and only the first is active.
            DeviceInfo Info(string host) => new DeviceInfo
            {
                HostName = host, UniqueId = "u-" + host, DeviceType = DeviceType.ESP_HP_OnOff,
                PointInfos = new[] { new DevicePointInfo { PointType = DevicePointType.On_Off, Pin = 1, IsActive = true }, new DevicePointInfo { PointType = DevicePointType.Dimmer, Pin = 2 } }
            };
            // This reply is addressed to another client, so its stranger device must never be
            // stored.
            await AppHost.Publish(replyTopic, new ManagedDeviceMessage { MessageType = DeviceMessageType.DeviceRegReplied, DestinationId = "another-client", Device = Info("stranger") });
            // DestinationId set to the request's ClientId addresses the reply to this app.
            await AppHost.Publish(replyTopic, new ManagedDeviceMessage { MessageType = DeviceMessageType.DeviceRegReplied, DeviceType = DeviceType.ESP_HP_OnOff, DestinationId = request.ClientId, Device = Info("lamp") });
            // A reply can also be an EspDeviceMessage, which carries the host and unique id in
            // HostName and ClientId.
            await AppHost.Publish(replyTopic, new EspDeviceMessage { MessageType = DeviceMessageType.DeviceRegReplied, DeviceType = DeviceType.ESP_Dimmer, HostName = "dimmer", ClientId = "u-dimmer", DestinationId = request.ClientId });
            // A gesture reply carries only ClientId, which is expected to become the unique id
            // u-gesture.
            await AppHost.Publish(replyTopic, new GestureEventMessage { MessageType = DeviceMessageType.DeviceRegReplied, DeviceType = DeviceType.GestureSensor, ClientId = "u-gesture", DestinationId = request.ClientId });
            // Three devices are stored: lamp, dimmer and gesture, while stranger is left out.
            await AppHost.WaitFor(() => App.Database.GetAllRecords<DeviceModel>().Count() == 3);
            await AppHost.WaitForToast("New Device info received");
            var devices = await AppHost.OnMain(() => App.Database.GetAllRecords<DeviceModel>().ToList());
            Assert.Equal(new[] { "u-dimmer", "u-gesture", "u-lamp" }, devices.Select(d => d.UniqueId).OrderBy(u => u));
            Assert.All(devices, d => Assert.Equal(hub.Id, d.HubModelId));
            // lamp keeps both of its points, the inactive one too.
            Assert.Equal(2, (await AppHost.OnMain(() => App.Database.GetRecords<DevicePointModel>(p => p.DeviceName == "lamp"))).Count());
            Assert.Equal(4, (await AppHost.OnMain(() => App.Database.GetAllRecords<DevicePointModel>())).Count());
        }

        [Fact]
        public async Task RoomsEditor_ChecksTheNameAndSavesTheRoomWithItsImageAndDevices()
        {
            await AppHost.ResetAsync();
            // Captured from the setup callback so later asserts can compare room ids.
            RoomModel living = null;
            var hub = await ConnectLocallyAsync(h =>
            {
                living = AddRoom("Living Room", h);
                // tv is already in the living room and lamp and fan are free, so only the free two
                // should be offered to a new room.
                AddDevice("tv", DeviceType.ESP_STB_IR, living.Id, DevicePointType.GenericIR_Blaster);
                AddDevice("lamp", DeviceType.ESP_HP_OnOff, 0, DevicePointType.On_Off);
                AddDevice("fan", DeviceType.ESP_Dimmer, 0, DevicePointType.Wl_Dimmer);
            });
            await AppHost.OpenMenu("Rooms Editor");
            var list = await AppHost.WaitForPage<RoomList>();
            var rooms = AppHost.Find<ListView>(list, "LvRooms");
            Assert.Equal(new[] { "Living Room" }, (await Items<RoomModel>(rooms)).Select(r => r.Name));

            // The + toolbar item opens an editor bound to a new RoomModel, which the test keeps as
            // room.
            await AppHost.Activate(list.ToolbarItems.Single(t => t.Text == "+"));
            var editor = await AppHost.WaitForPage<RoomEditorPage>();
            var room = (RoomModel)editor.BindingContext;
            var save = editor.ToolbarItems.Single(t => t.Text == "save");
            // Saving with no name is refused with a toast.
            await AppHost.Activate(save);
            await AppHost.WaitForToast("Invalid room name!");
            var name = AppHost.All<Entry>(editor).First();
            // This name differs from Living Room only in case and spaces, and the rule still
            // counts it as a clash.
            await AppHost.OnMain(() => name.Text = " living ROOM ");
            await AppHost.Activate(save);
            await AppHost.WaitForToast("Room already exists!");
            // Both refusals leave the editor open.
            Assert.Same(editor, AppHost.Current);

            // The room image.
            await AppHost.Tap(AppHost.All<Button>(editor).First());
            // The editor's first button opens the image picker.
            var images = await AppHost.WaitForPage<ImageSelectionPage>();
            var gallery = AppHost.Find<ImageGalleryControl>(images, "imageGallery");
            // The seventh gallery item holds a single button, and picking it leads to
            // kitchen_100.png as checked below.
            await AppHost.Tap(AppHost.All<Button>(gallery.ItemsContainer.Children[6]).Single());
            await Click(images, "Ok");
            await AppHost.WaitForPage<RoomEditorPage>();
            // The chosen image is written into the editor's RoomModel, so it is polled there.
            await AppHost.WaitFor(() => room.RoomImage == "kitchen_100.png");

            // Devices not yet in a room; lamp is ticked, and ticked again before the room is saved.
            for (var pick = 0; pick < 2; pick++)
            {
                // Each pass opens a fresh picker, and both offer the same two free devices because
                // nothing is saved yet.
                await Click(editor, "Add devices");
                var picker = await AppHost.WaitForPage<DeviceList>();
                var available = AppHost.Find<ListView>(picker, "LvDevices");
                var offered = await Items<DeviceModel>(available);
                Assert.Equal(new[] { "fan", "lamp" }, offered.Select(d => d.HostName).OrderBy(h => h));
                // The lamp's row is found by its index in the items, and the single CheckBox in
                // that cell's view is ticked.
                await AppHost.OnMain(() => AppHost.All<CheckBox>(((ViewCell)CellAt(available, offered.FindIndex(d => d.HostName == "lamp"))).View).Single().IsChecked = true);
                await Click(picker, "Ok");
                await AppHost.WaitForPage<RoomEditorPage>();
                // After the second pass lamp is still listed once, so ticking it again adds no
                // duplicate.
                Assert.Equal(new[] { "lamp" }, room.Devices.Select(d => d.HostName));
            }

            await AppHost.OnMain(() => name.Text = "Kitchen");
            // With a new unique name the save succeeds, and the toast and the return to RoomList
            // follow.
            await AppHost.Activate(save);
            await AppHost.WaitForToast("New Room added successfully");
            await AppHost.WaitForPage<RoomList>();
            // The same ListView instance must show the new room after returning.
            Assert.Equal(new[] { "Kitchen", "Living Room" }, (await Items<RoomModel>(rooms)).Select(r => r.Name).OrderBy(n => n));
            await AppHost.OnMain(() =>
            {
                var kitchen = App.Database.GetRecord<RoomModel>(r => r.Name == "Kitchen");
                Assert.Equal(hub.Id, kitchen.HubModelId);
                Assert.Equal("kitchen_100.png", kitchen.RoomImage);
                // The new room gets its own id, different from the living room's.
                Assert.NotEqual(living.Id, kitchen.Id);
                // Saving assigns lamp to Kitchen, leaves fan in no room and leaves tv in the
                // living room.
                Assert.Equal(kitchen.Id, Stored("lamp").RoomId);
                Assert.Equal(0, Stored("fan").RoomId);
                Assert.Equal(living.Id, Stored("tv").RoomId);
            });
        }

        [Fact]
        public async Task EditRoom_EditsAndRemovesDevicesAndDeletesTheRoom()
        {
            await AppHost.ResetAsync();
            await ConnectLocallyAsync(h =>
            {
                var kitchen = AddRoom("Kitchen", h);
                // lamp has two points, so its editor should show three entries: its name plus one
                // per point.
                AddDevice("lamp", DeviceType.ESP_HP_OnOff, kitchen.Id, DevicePointType.On_Off, DevicePointType.Dimmer);
                AddDevice("fan", DeviceType.ESP_Dimmer, kitchen.Id, DevicePointType.Wl_Dimmer);
            });
            await AppHost.OpenMenu("Rooms Editor");
            var list = await AppHost.WaitForPage<RoomList>();
            var rooms = AppHost.Find<ListView>(list, "LvRooms");
            // Row 0 is Kitchen, the only room.
            await AppHost.Activate(await ContextAction(rooms, 0, "Edit"));
            var editor = await AppHost.WaitForPage<RoomEditorPage>();
            var lv = AppHost.Find<ListView>(editor, "LvRoomDevices");
            var devices = await Items<DeviceModel>(lv);
            Assert.Equal(new[] { "fan", "lamp" }, devices.Select(d => d.HostName).OrderBy(h => h));

            // Edit the lamp's name and its first point's name.
            var lamp = devices.FindIndex(d => d.HostName == "lamp");
            await AppHost.Activate(await ContextAction(lv, lamp, "Edit"));
            var deviceEditor = await AppHost.WaitForPage<DeviceEditorPage>();
            var entries = AppHost.All<Entry>(deviceEditor).ToList();
            Assert.Equal(3, entries.Count);
            // The first entry starts with the device's current name.
            Assert.Equal(devices[lamp].Name, entries[0].Text);
            await AppHost.OnMain(() => { entries[0].Text = "Ceiling lamp"; entries[1].Text = "Main light"; });
            // Ok saves both names, and the second entry edits the point with Pin 1.
            await Click(deviceEditor, "Ok");
            await AppHost.WaitForPage<RoomEditorPage>();
            await AppHost.OnMain(() =>
            {
                Assert.Equal("Ceiling lamp", Stored("lamp").Name);
                // The point is found by Pin 1 because AddDevice numbers pins from 1.
                Assert.Equal("Main light", App.Database.GetRecord<DevicePointModel>(p => p.DeviceName == "lamp" && p.Pin == 1).Name);
            });

            // Remove the fan from the room: it stays, in no room.
            await AppHost.Activate(await ContextAction(lv, devices.FindIndex(d => d.HostName == "fan"), "Remove"));
            // Remove changes both the list shown and the stored record straight away, without
            // saving the room.
            Assert.Equal(new[] { "lamp" }, (await Items<DeviceModel>(lv)).Select(d => d.HostName));
            Assert.Equal(0, (await AppHost.OnMain(() => Stored("fan"))).RoomId);

            // Back to the list, delete the room.
            await AppHost.OnMain(() => editor.Navigation.PopAsync());
            await AppHost.WaitForPage<RoomList>();
            // Deleting Kitchen empties both the list and the table.
            await AppHost.Activate(await ContextAction(rooms, 0, "Delete"));
            Assert.Empty(await Items<RoomModel>(rooms));
            Assert.Empty(await AppHost.OnMain(() => App.Database.GetAllRecords<RoomModel>()));
            // Its devices are in no room again.
            Assert.Equal(0, (await AppHost.OnMain(() => Stored("lamp"))).RoomId);
        }

        [Fact]
        public async Task Dashboard_OpensARoomsDevicesAndThePageForEachDeviceType()
        {
            await AppHost.ResetAsync();
            // Each device type is paired with the page a tap on it should open, and AddDevice uses
            // the type name as the host.
            var types = new[]
            {
                (DeviceType.ESP_AC_Thermostat, typeof(ThermostatDeviceControl)),
                (DeviceType.ESP_LaserDevice, typeof(LaserDeviceControl)),
                (DeviceType.ESP_GasLeakageDetector, typeof(GasDetectorDeviceControl)),
                (DeviceType.ESP_SmokeDetector, typeof(SmokeDetectorDeviceControl)),
                (DeviceType.GestureSensor, typeof(GestureDeviceControl)),
                (DeviceType.ESP_HP_OnOff, typeof(RoomControllerPage))
            };
            await ConnectLocallyAsync(h =>
            {
                var kitchen = AddRoom("Kitchen", h);
                AddRoom("Hall", h);
                // A second hub with its own room checks that the dashboard lists only the
                // connected hub's rooms.
                var other = new HubModel { HubName = "Other", HubIpAddress = "127.0.0.1", HubKey = "hub2" };
                App.Database.InsertRecord(other);
                AddRoom("Elsewhere", other);
                foreach (var (type, _) in types)
                    AddDevice(type.ToString(), type, kitchen.Id, DevicePointType.On_Off);
            });
            // After connecting, the dashboard is already the current page.
            var dashboard = (Dashboard)AppHost.Current;
            var rooms = AppHost.Find<ListView>(dashboard, "LvRooms");
            var shown = await Items<RoomModel>(rooms);
            // Elsewhere belongs to the other hub and must not be listed.
            Assert.Equal(new[] { "Hall", "Kitchen" }, shown.Select(r => r.Name).OrderBy(n => n));

            await Tap(rooms, shown.FindIndex(r => r.Name == "Kitchen"));
            var roomPage = await AppHost.WaitForPage<RoomDevicesPage>();
            var lv = AppHost.Find<ListView>(roomPage, "LvDevices");
            var devices = await Items<DeviceModel>(lv);
            Assert.Equal(types.Select(t => t.Item1.ToString()).OrderBy(n => n), devices.Select(d => d.HostName).OrderBy(n => n));
            foreach (var (type, pageType) in types)
            {
                // The items are read again on each pass, so the index matches the list after
                // returning.
                devices = await Items<DeviceModel>(lv);
                var index = devices.FindIndex(d => d.DeviceType == type);
                await Tap(lv, index);
                await AppHost.WaitFor(() => pageType.IsInstanceOfType(AppHost.Current));
                // The page must be bound to the same DeviceModel instance the list shows.
                Assert.Same(devices[index], AppHost.Current.BindingContext);
                await AppHost.OnMain(() => AppHost.Current.Navigation.PopAsync());
                await AppHost.WaitForPage<RoomDevicesPage>();
            }
        }

        [Fact]
        public async Task RoomController_TakesAnswersAfterTheRemoteAndNoTimeoutOnceLeft()
        {
            await AppHost.ResetAsync();
            await ConnectLocallyAsync(h =>
            {
                var kitchen = AddRoom("Kitchen", h);
                AddDevice("stb", DeviceType.ESP_STB_IR, kitchen.Id, DevicePointType.IR_STB_TataSky);
                AddDevice("board", DeviceType.SmartTouchBoard, kitchen.Id, DevicePointType.On_Off);
            });
            await Tap(AppHost.Find<ListView>(AppHost.Current, "LvRooms"), 0);
            var roomPage = await AppHost.WaitForPage<RoomDevicesPage>();
            var lv = AppHost.Find<ListView>(roomPage, "LvDevices");
            // Waits for the room page to be current again before tapping, so the previous pop has
            // finished.
            async Task<RoomControllerPage> Open(string host)
            {
                await AppHost.WaitFor(() => AppHost.Current == roomPage);
                await Tap(lv, (await Items<DeviceModel>(lv)).FindIndex(d => d.HostName == host));
                return await AppHost.WaitForPage<RoomControllerPage>();
            }

            // Back from the remote, the page still takes its device's answer; one that comes
            // without the device, as the hub may send it, changes nothing.
            var stb = await Open("stb");
            // Opening the page sends a device command addressed to the device's unique id u-stb.
            Assert.Equal("u-stb", AppHost.NextOn(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_DeviceCommand, HubKey))?.DestinationId);
            await Click(stb, "Remote");
            var remote = await AppHost.WaitForPage<SetTopBoxController>();
            await AppHost.OnMain(() => remote.Navigation.PopAsync());
            await AppHost.WaitFor(() => AppHost.Current == stb);
            var feedback = MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_DeviceInfoFeedback, HubKey);
            await AppHost.Publish(feedback, new ManagedDeviceMessage { MessageType = DeviceMessageType.DeviceInfoReplied, ClientId = "u-stb" });
            await AppHost.Publish(feedback, new ManagedDeviceMessage
            {
                MessageType = DeviceMessageType.DeviceInfoReplied, ClientId = "u-stb",
                Device = new DeviceInfo { HostName = "stb", PointInfos = new List<DevicePointInfo> { new DevicePointInfo { Pin = 1, PointType = DevicePointType.IR_STB_TataSky, State = true, IsActive = true } } }
            });
            // Only the second feedback, which carries a point with State true, sets the single
            // point's state.
            await AppHost.WaitFor(() => ((DeviceModel)stb.BindingContext).Points.Single().State);

            // The board's page is left while its state is still asked for: a minute later no
            // timeout alert comes and the room's page stays.
            await AppHost.OnMain(() => stb.Navigation.PopAsync());
            var board = await Open("board");
            // The busy overlay shows while the board's state is being asked for, and the page is
            // popped at that point.
            await AppHost.WaitFor(() => AppHost.Find<Grid>(board, "busyContainer").IsVisible);
            await AppHost.OnMain(() => board.Navigation.PopAsync());
            await AppHost.WaitFor(() => AppHost.Current == roomPage);
            // Alerts is locked while it is counted, and timeout alerts are recognised by their
            // title.
            int Timeouts() { lock (Platform.Alerts) return Platform.Alerts.Count(a => a.Title == "SLI Smart Home"); }
            var timeouts = Timeouts();
            // The wait runs just past a minute, so any timeout started by the board page would
            // have fired.
            await Task.Delay(TimeSpan.FromSeconds(63));
            Assert.Equal(timeouts, Timeouts());
            Assert.Same(roomPage, AppHost.Current);
        }
    }
}
