/*
 * Drives the app's device pages through its own UI and plays the device on the in-process broker.
 * Each test resets the app with AppHost.ResetAsync, saves a hub and its devices in one room, opens
 * that room from the Dashboard and taps a device row. The helpers read what the app publishes on
 * the hub's command topic and inject replies on the feedback topics, so one test checks both the
 * controls shown and the exact message sent. AppHost.Published is a single queue read in order, so
 * every expected message must be taken in the order the app sends it; an unread request would be
 * mistaken for the next command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torbelix.Automation.Client;
using Torbelix.Automation.Client.Views.DeviceUserControls;
using Torbelix.Automation.Mobile.Client.Controls;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Mobile.Client.Views;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.Communication.Mqtt;
using Torbelix.Automation.Pcl.Common.IR.STB;
using Torbelix.Automation.Pcl.Common.IR.STB.Mappings;
using Torbelix.Automation.Pcl.Common.Models;
using Xamarin.Forms;
using Xunit;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace Torbelix.Automation.Tests.Droid
{
    /// <summary>
    /// Device pages, reached as the user does (Dashboard > room > device) with the app connected
    /// locally to a hub on the test broker. The test plays the device: it reads the hub's command
    /// topic and answers on the hub's feedback topic.
    /// </summary>
    public class DeviceControlTests
    {
        /// <summary>
        /// The key saved as the hub's HubKey by ConnectLocallyAsync; every topic below is built
        /// from the same key.
        /// </summary>
        const string Hub = "hub1";
        /// <summary>
        /// The app's commands and its state requests both arrive here; Next and Request read this
        /// topic.
        /// </summary>
        static readonly string Command = MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_DeviceCommand, Hub);
        /// <summary>
        /// The test publishes device replies here, as the hub would.
        /// </summary>
        static readonly string Feedback = MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_DeviceInfoFeedback, Hub);
        /// <summary>
        /// Used only by the gesture test, for the app's gesture requests and the hub's answers.
        /// </summary>
        static readonly string GestureRequest = MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_GestureEventRequest, Hub);
        static readonly string GestureInfo = MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_GestureEventInfo, Hub);

        /// <summary>
        /// First throws when no button of the type has the text, which fails the test at that
        /// point.
        /// </summary>
        static T ByText<T>(Element root, string text) where T : Button => AppHost.All(root).OfType<T>().First(b => b.Text == text);

        /// <summary>
        /// Pops the page on the main thread, as the back key would; the task ends once the pop has
        /// run there.
        /// </summary>
        static Task Back(Page page) => AppHost.OnMain(() => page.Navigation.PopAsync());

        /// <summary>
        /// The named grid is the overlay the page shows while it waits for its device.
        /// </summary>
        static bool Busy(Page page) => AppHost.Find<Grid>(page, "busyContainer").IsVisible;

        /// <summary>
        /// Builds one point per tuple, all on host id + "-host"; a point whose Active is false is
        /// saved as inactive, like pin 3 of BoardPoints.
        /// </summary>
        static DeviceInfo Dev(DeviceType type, string id, params (DevicePointType Type, int Pin, bool Active)[] points) => new DeviceInfo
        {
            DeviceType = type, UniqueId = id, HostName = id + "-host",
            PointInfos = points.Select(p => new DevicePointInfo { PointType = p.Type, Pin = p.Pin, IsActive = p.Active, DeviceName = id + "-host" }).ToList()
        };

        /// <summary>Saves the hub (selected, local) and its devices in one room, then opens that room from the Dashboard.</summary>
        static async Task<RoomDevicesPage> Room(params DeviceInfo[] devices)
        {
            // The setup runs on the main thread before MainPage is shown, so the room and its
            // devices already exist when the Dashboard lists rooms.
            await AppHost.ConnectLocallyAsync(Hub, hub =>
            {
                // The devices are saved first and then read back through GetAllDevices(hub), and
                // each one read back gets the room's Id.
                foreach (var d in devices)
                    App.Database.SaveDevice(d);
                // room.Id is read only after InsertRecord, which the room assignment below depends
                // on.
                var room = new RoomModel { Name = "Living", HubModelId = hub.Id };
                App.Database.InsertRecord(room);
                foreach (var d in App.Database.GetAllDevices(hub))
                {
                    d.RoomId = room.Id;
                    App.Database.UpdateRecord(d);
                }
            });
            // There is a single room, so row 0 opens it.
            await Row(await AppHost.WaitForPage<Dashboard>(), "LvRooms", 0);
            return await AppHost.WaitForPage<RoomDevicesPage>();
        }

        /// <summary>
        /// Taps a row the way the list view reports a user's tap, handing it the row's templated
        /// cell.
        /// </summary>
        static async Task Row(Page page, string list, int index)
        {
            var lv = AppHost.Find<ListView>(page, list);
            // A null ItemsSource gives null, and the comparison is then false, so the wait
            // continues. With index 2 the list needs at least three items; WaitFor fails after its
            // 10 s default.
            await AppHost.WaitFor(() => ((System.Collections.IList)lv.ItemsSource)?.Count > index);
            // NotifyRowTapped is given both the index and that row's templated cell, the two
            // values a real tap reports.
            await AppHost.OnMain(() => ((IListViewController)lv).NotifyRowTapped(index, ((ITemplatedItemsView<Cell>)lv).TemplatedItems[index]));
        }

        /// <summary>Taps the room's device row and waits for its page.</summary>
        static async Task<TPage> Open<TPage>(RoomDevicesPage room, int index) where TPage : Page
        {
            // After Back the pop may still be running, so the row is tapped only once the room
            // page is current again.
            await AppHost.WaitFor(() => AppHost.Current == room);
            await Row(room, "LvDevices", index);
            var page = await AppHost.WaitForPage<TPage>();
            // Same, not Equal: the opened page must be bound to the very item of the tapped row,
            // which proves the index reached the right device.
            Assert.Same(((System.Collections.IList)AppHost.Find<ListView>(room, "LvDevices").ItemsSource)[index], page.BindingContext);
            return page;
        }

        /// <summary>The next message on the hub's command topic that is not a state request.</summary>
        static T Next<T>() where T : DeviceMessageBase
        {
            // Requests are skipped; messages on other topics are taken and dropped by NextOn.
            DeviceMessageBase m;
            // NextOn returns null after its 10 s timeout; m?.MessageType is then null, the loop
            // ends, and Assert.NotNull fails the test.
            do m = AppHost.NextOn(Command); while (m?.MessageType == DeviceMessageType.DeviceInfoRequested);
            Assert.NotNull(m);
            Assert.Equal(DeviceMessageType.DeviceCommand, m.MessageType);
            // IsType checks the exact runtime type and returns the message already cast.
            return Assert.IsType<T>(m);
        }

        /// <summary>
        /// Takes the very next command-topic message with no skipping, so it must run right after a
        /// page opens or refreshes, before any command is sent.
        /// </summary>
        static void Request(string id)
        {
            var m = AppHost.NextOn(Command);
            // Comparing both values as one tuple reports the type and the id together when either
            // is wrong; a timeout gives (null, null).
            Assert.Equal((DeviceMessageType.DeviceInfoRequested, id), (m?.MessageType, m?.DestinationId));
        }

        /// <summary>
        /// Expects a ManagedDeviceMessage for this device that carries exactly one point, the one
        /// on this pin.
        /// </summary>
        static DevicePointInfo Point(string id, int pin)
        {
            var m = Next<ManagedDeviceMessage>();
            Assert.Equal(id, m.DestinationId);
            var p = Assert.Single(m.Device.PointInfos);
            Assert.Equal(pin, p.Pin);
            return p;
        }

        static bool State(string id, int pin) => Point(id, pin).State;

        /// <summary>
        /// Returns the point type with the steps so one assertion can check that the message names
        /// the right kind of dimmer.
        /// </summary>
        static (DevicePointType, int) Steps(string id, int pin) { var p = Point(id, pin); return (p.PointType, p.DimmerSteps); }

        /// <summary>The minus and plus buttons of a dimmer control (columns 0 and 2).</summary>
        static (Button Minus, Button Plus) Buttons(View dimmer)
        {
            // The buttons are told apart by grid column, not by text; Single fails if a column
            // holds no button or more than one.
            var b = AppHost.All(dimmer).OfType<Button>().ToList();
            return (b.Single(x => Grid.GetColumn(x) == 0), b.Single(x => Grid.GetColumn(x) == 2));
        }

        /// <summary>
        /// Builds a reply from device id with every point active; each tuple sets one point's pin,
        /// type, state and steps.
        /// </summary>
        static ManagedDeviceMessage Reply(DeviceMessageType type, string id, params (int Pin, DevicePointType Type, bool State, int Steps)[] points) => new ManagedDeviceMessage
        {
            MessageType = type, ClientId = id,
            Device = new DeviceInfo { HostName = id + "-host", PointInfos = points.Select(p => new DevicePointInfo { Pin = p.Pin, PointType = p.Type, State = p.State, DimmerSteps = p.Steps, IsActive = true }).ToList() }
        };

        /// <summary>
        /// Pin 3 is inactive, so a board built from these points is expected to show one switch and
        /// one dimmer, not two switches.
        /// </summary>
        static readonly (DevicePointType, int, bool)[] BoardPoints = { (DevicePointType.On_Off, 1, true), (DevicePointType.Dimmer, 2, true), (DevicePointType.On_Off, 3, false) };

        /// <summary>
        /// Opens the five devices in turn from the same room page, so a wrong command for any one
        /// of them fails the whole test.
        /// </summary>
        [Fact]
        public async Task SwitchesAndDimmers_ShowOneControlPerActivePointAndSendItsCommand()
        {
            await AppHost.ResetAsync();
            var room = await Room(Dev(DeviceType.SmartTouchBoard, "board", BoardPoints), Dev(DeviceType.ESP_Dimmer, "wl", (DevicePointType.On_Off, 1, true), (DevicePointType.Wl_Dimmer, 2, true)),
                Dev(DeviceType.ESP_HP_OnOff, "hp", (DevicePointType.On_Off, 1, true)), Dev(DeviceType.ESP_STB_IR, "stb", (DevicePointType.IR_STB_TataSky, 1, true), (DevicePointType.IR_STB_Airtel, 2, true)),
                Dev(DeviceType.ESP_TouchBoard, "touch", BoardPoints));

            // Each tuple holds the row index, the device id, the label the page should show, and
            // the expected counts of Switch, DimmerControl, WlDimmerControl and "Remote" buttons.
            // Row indexes follow the order in which the devices were saved.
            foreach (var (index, id, name, switches, dimmers, wl, remotes) in new[] { (0, "board", "Smart Touch Board", 1, 1, 0, 0), (1, "wl", "Smart Dimmer", 1, 0, 1, 0),
                (2, "hp", "High Power Switch", 1, 0, 0, 0), (3, "stb", "STB Controller", 0, 0, 0, 2), (4, "touch", "Touch Switch Board", 1, 1, 0, 0) })
            {
                var page = await Open<RoomControllerPage>(room, index);
                Request(id);
                Assert.Contains(AppHost.All(page).OfType<Label>(), l => l.Text == name);
                // All four counts are taken in one call on the main thread, so they describe the
                // page at a single moment.
                Assert.Equal((switches, dimmers, wl, remotes), await AppHost.OnMain(() => (AppHost.All(page).OfType<Switch>().Count(), AppHost.All(page).OfType<DimmerControl>().Count(),
                    AppHost.All(page).OfType<WlDimmerControl>().Count(), AppHost.All(page).OfType<Button>().Count(b => b.Text == "Remote"))));
                // The STB controller page is used without tapping Cancel; every other page has its
                // Cancel button tapped first.
                if (index != 3)
                    await AppHost.Tap(ByText<Button>(page, "Cancel"));

                // Each change of the switch is expected to send one command for pin 1 with the new
                // state, first true and then false.
                if (switches == 1)
                {
                    await AppHost.OnMain(() => AppHost.All(page).OfType<Switch>().Single().IsToggled = true);
                    Assert.True(State(id, 1));
                    await AppHost.OnMain(() => AppHost.All(page).OfType<Switch>().Single().IsToggled = false);
                    Assert.False(State(id, 1));
                }
                // Only the Smart Touch Board's dimmer is stepped through; the touch board's dimmer
                // is counted but not used.
                if (dimmers == 1 && index == 0)
                {
                    var (minus, plus) = Buttons(AppHost.All(page).OfType<DimmerControl>().Single());
                    // Starting from 0, five plus taps are expected to send 20, 40, 60, 80 and then
                    // 100.
                    for (var steps = 20; steps <= 100; steps += 20)
                    {
                        await AppHost.Tap(plus);
                        Assert.Equal((DevicePointType.Dimmer, steps), Steps(id, 2));
                    }
                    await AppHost.Tap(plus);   // already at 100: no step, nothing sent
                    // If the extra plus had sent anything, Steps would read that message (100)
                    // instead of 80, so this check also proves that nothing was sent.
                    await AppHost.Tap(minus);
                    Assert.Equal((DevicePointType.Dimmer, 80), Steps(id, 2));
                }
                // The Wl dimmer moves in steps of 25: plus gives 25, minus gives 0, minus at 0
                // sends nothing, and plus gives 25 again. The last read would see 0 if the minus
                // at 0 had sent a message.
                if (wl == 1)
                {
                    var (minus, plus) = Buttons(AppHost.All(page).OfType<WlDimmerControl>().Single());
                    await AppHost.Tap(plus);
                    Assert.Equal((DevicePointType.Wl_Dimmer, 25), Steps(id, 2));
                    await AppHost.Tap(minus);
                    Assert.Equal((DevicePointType.Wl_Dimmer, 0), Steps(id, 2));
                    await AppHost.Tap(minus);   // already at 0: nothing sent
                    await AppHost.Tap(plus);
                    Assert.Equal((DevicePointType.Wl_Dimmer, 25), Steps(id, 2));
                }
                // Returns to the room before the next row is opened; Open waits for the room page
                // to be current.
                await Back(page);
            }
        }

        [Fact]
        public async Task DeviceFeedback_RequestedOnOpenAndRefreshSetsTheControlsOnlyFromThisDevice()
        {
            await AppHost.ResetAsync();
            var room = await Room(Dev(DeviceType.SmartTouchBoard, "board", BoardPoints));
            var page = await Open<RoomControllerPage>(room, 0);
            Request("board");
            // The overlay is expected to appear while the request is outstanding.
            await AppHost.WaitFor(() => Busy(page));
            var toggle = AppHost.All(page).OfType<Switch>().Single();
            var dimmer = AppHost.All(page).OfType<DimmerControl>().Single();

            // Another device's answer changes nothing; this device's answer sets the level and hides the overlay.
            await AppHost.Publish(Feedback, Reply(DeviceMessageType.DeviceInfoReplied, "other", (1, DevicePointType.On_Off, true, 0), (2, DevicePointType.Dimmer, false, 60)));
            // The "other" reply comes first, with pin 1 on and level 60. The page must end up at
            // 40 with the switch still off, which shows that only this device's reply was applied.
            await AppHost.Publish(Feedback, Reply(DeviceMessageType.DeviceInfoReplied, "board", (2, DevicePointType.Dimmer, false, 40)));
            await AppHost.WaitFor(() => !Busy(page) && dimmer.Value == 40);
            Assert.False(toggle.IsToggled);

            // Refresh is expected to send a new request and to show the overlay again straight
            // away, which is checked once with no wait.
            await AppHost.Activate(page.ToolbarItems.Single(t => t.Text == "refresh"));
            Request("board");
            Assert.True(await AppHost.OnMain(() => Busy(page)));
            // A state message on the point-info topic, a different topic from Feedback, is
            // expected to set the switch too.
            await AppHost.Publish(MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_DevicePointInfoFeedback, Hub), Reply(DeviceMessageType.DeviceStateInfo, "board", (1, DevicePointType.On_Off, true, 0)));
            await AppHost.WaitFor(() => !Busy(page) && toggle.IsToggled);

            // Nothing was sent back for the feedback: the next command is the user's own.
            await AppHost.OnMain(() => toggle.IsToggled = false);
            // If the feedback had made the app send a command, that command (State true) would be
            // read here and fail the check for false.
            Assert.False(State("board", 1));
            await Back(page);
        }

        [Fact]
        public async Task SetTopBoxRemote_SendsEachKeysTimingsFromItsBoxTable()
        {
            await AppHost.ResetAsync();
            var room = await Room(Dev(DeviceType.ESP_STB_IR, "stb", (DevicePointType.IR_STB_TataSky, 1, true), (DevicePointType.IR_STB_Airtel, 2, true), (DevicePointType.IR_STB_DishTv, 3, true)));
            var page = await Open<RoomControllerPage>(room, 0);
            Request("stb");
            // One entry per box, in the order of the points' pins and of the Remote buttons: the
            // page title, the code lookup, the protocol and the bit length.
            var tables = new (string Title, Func<STbIrButtonType, uint[]> Code, StbIRProtocolType Protocol, int Bits)[]
            {
                ("TataSky Controller", TataSkyRawCodesMapping.GetCode, TataSkyRawCodesMapping.ProtocalType, TataSkyRawCodesMapping.BitLength),
                ("AirtelTv Controller", AirtelCodesMapping.GetCode, AirtelCodesMapping.ProtocalType, AirtelCodesMapping.BitLength),
                ("DishTv Controller", DishTvCodesMapping.GetCode, DishTvCodesMapping.ProtocalType, DishTvCodesMapping.BitLength),
            };
            for (var i = 0; i < tables.Length; i++)
            {
                var table = tables[i];
                // The local function captures the current loop's table, so each iteration checks
                // its own box. CodeLength must equal the number of timings sent.
                void Sent(STbIrButtonType key)
                {
                    var m = Next<EspDeviceIrMessage>();
                    Assert.Equal(("stb", table.Protocol, table.Bits), (m.DestinationId, m.Protocol, m.Bits));
                    Assert.Equal(table.Code(key), m.Code);
                    Assert.Equal(m.Code.Length, m.CodeLength);
                }
                // The wait lasts until the three Remote buttons are shown, one for each active IR
                // point, before the i-th one is tapped.
                await AppHost.WaitFor(() => AppHost.All(page).OfType<Button>().Count(b => b.Text == "Remote") == 3);
                await AppHost.Tap(AppHost.All(page).OfType<Button>().Where(b => b.Text == "Remote").ElementAt(i));
                var remote = await AppHost.WaitForPage<SetTopBoxController>();
                Assert.Equal(table.Title, remote.Title);
                // Single fails if the page has no button of that type or has two.
                STbIrButton Key(Element root, STbIrButtonType type) => AppHost.All(root).OfType<STbIrButton>().Single(b => b.ButtonType == type);

                await AppHost.Tap(Key(remote, STbIrButtonType.Volume_Up));
                Sent(STbIrButtonType.Volume_Up);
                // Only the first box also covers a key with no timings, a second key and the
                // keypad.
                if (i == 0)
                {
                    // The check that Play's table entry is empty comes first, so the claim that
                    // nothing is sent rests on the table itself; the next Sent then reads Home's
                    // message, not Play's.
                    Assert.Empty(table.Code(STbIrButtonType.Play));
                    await AppHost.Tap(Key(remote, STbIrButtonType.Play));   // no timings: nothing sent
                    await AppHost.Tap(Key(remote, STbIrButtonType.Home));
                    Sent(STbIrButtonType.Home);

                    // The keypad opens from the remote, and its Ok button is expected to return to
                    // the remote.
                    await AppHost.Tap(ByText<Button>(remote, "Keypad"));
                    var keypad = await AppHost.WaitForPage<Keypad>();
                    await AppHost.Tap(Key(keypad, STbIrButtonType.Key_5));
                    Sent(STbIrButtonType.Key_5);
                    await AppHost.Tap(ByText<Button>(keypad, "Ok"));
                    await AppHost.WaitFor(() => AppHost.Current == remote);
                }
                await Back(remote);
                await AppHost.WaitFor(() => AppHost.Current == page);
            }
            await Back(page);
        }

        [Fact]
        public async Task Thermostat_ShowsTheReplyAndSendsPowerAndSetPoint()
        {
            await AppHost.ResetAsync();
            var room = await Room(Dev(DeviceType.ESP_AC_Thermostat, "ac", (DevicePointType.Thermostat, 1, true)));
            var page = await Open<ThermostatDeviceControl>(room, 0);
            Request("ac");
            await AppHost.WaitFor(() => Busy(page));
            // Only the "ac" reply should reach the page; the "other" reply carries different
            // values that would show if it were applied.
            await AppHost.Publish(Feedback, new EspThermostatMessage { MessageType = DeviceMessageType.DeviceInfoReplied, ClientId = "other", DeviceType = DeviceType.ESP_AC_Thermostat, State = true, Temperature = 20, RoomTemperature = 20 });
            await AppHost.Publish(Feedback, new EspThermostatMessage { MessageType = DeviceMessageType.DeviceInfoReplied, ClientId = "ac", DeviceType = DeviceType.ESP_AC_Thermostat, State = true, Temperature = 24, RoomTemperature = 27 });
            var power = AppHost.Find<TorbelixToggleButton>(page, "Thermostat_MasterSwitch");
            var set = AppHost.Find<TorbelixToggleButton>(page, "Thermostat_SetTempSwitch");
            var setText = AppHost.Find<Label>(page, "Thermostat_SetTempText");
            await AppHost.WaitFor(() => !Busy(page) && power.State);
            // Room temperature, set point and power text are read together on the main thread and
            // expected as "27", "24" and "ON".
            Assert.Equal(("27", "24", "ON"), await AppHost.OnMain(() => (AppHost.Find<Label>(page, "Thermostat_RoomTempText").Text, setText.Text, power.Text)));
            // A reply after one that changed the power is shown too.
            await AppHost.Publish(Feedback, new EspThermostatMessage { MessageType = DeviceMessageType.DeviceStateInfo, ClientId = "ac", DeviceType = DeviceType.ESP_AC_Thermostat, State = false, Temperature = 25, RoomTemperature = 27 });
            await AppHost.WaitFor(() => !power.State && setText.Text == "25");

            // Temperature is compared as a double to match the type of the message's field.
            void Sent(bool state, int temperature)
            {
                var m = Next<EspThermostatMessage>();
                Assert.Equal(("ac", state, (double)temperature), (m.DestinationId, m.State, m.Temperature));
            }
            // The power taps alternate on, off and on, and each sends the set point last shown,
            // 25, which came from the state message.
            await AppHost.Tap(power);
            Sent(true, 25);
            await AppHost.Tap(power);
            Sent(false, 25);
            await AppHost.Tap(power);
            Sent(true, 25);
            // The set-point toggle is expected to be enabled once the power is back on.
            await AppHost.WaitFor(() => set.IsEnabled);

            var plus = AppHost.Find<FaButton>(page, "BtnIncreseTemp");
            var minus = AppHost.Find<FaButton>(page, "BtnDecreaseTemp");
            // Turns set-point adjusting on; the set point is then expected to move only on screen.
            await AppHost.Tap(set);
            // From 25, seven plus taps show 30, so 30 is the upper bound (two taps have no
            // effect). Thirteen minus taps from 30 show 18: twelve steps and one more with no
            // effect, so 18 is the lower bound. One plus then shows 19.
            foreach (var (button, times, shown) in new[] { (plus, 7, "30"), (minus, 13, "18"), (plus, 1, "19") })
            {
                for (var n = 0; n < times; n++)
                    await AppHost.Tap(button);
                Assert.Equal(shown, await AppHost.OnMain(() => setText.Text));
            }
            // Turning adjusting off is expected to send the set point; Sent reads the next
            // command, so any message sent during adjusting would be read first and fail.
            await AppHost.Tap(set);
            Sent(true, 19);   // and nothing was sent while the set point moved
            await Back(page);
        }

        [Fact]
        public async Task AlertDevices_ReplySetsTheAlertSwitchAndSwitchingSendsIt()
        {
            await AppHost.ResetAsync();
            // Each device's id is its enum name.
            var devices = new[] { DeviceType.ESP_LaserDevice, DeviceType.ESP_GasLeakageDetector, DeviceType.ESP_SmokeDetector };
            var room = await Room(devices.Select(t => Dev(t, t.ToString(), (DevicePointType.Alert_On_Off, 1, true))).ToArray());
            for (var i = 0; i < devices.Length; i++)
            {
                var type = devices[i];
                var id = type.ToString();
                // The three rows open three different page types, in the order of devices.
                Page page = i == 0 ? await Open<LaserDeviceControl>(room, i) : i == 1 ? await Open<GasDetectorDeviceControl>(room, i) : (Page)await Open<SmokeDetectorDeviceControl>(room, i);
                Request(id);
                await AppHost.WaitFor(() => Busy(page));
                // All three page types are searched for a switch with this same name.
                var alerts = AppHost.Find<TorbelixToggleButton>(page, "Laser_AlertSwitch");
                // Both EnableAlerts and AlertState take the same value, on.
                EspDeviceAlertMessage From(string sender, DeviceMessageType kind, bool on) =>
                    new EspDeviceAlertMessage { MessageType = kind, ClientId = sender, DeviceType = type, EnableAlerts = on, AlertState = on };

                // Another device's reply is ignored; this device's replies set the switch.
                await AppHost.Publish(Feedback, From("other", DeviceMessageType.DeviceInfoReplied, true));
                await AppHost.Publish(Feedback, From(id, DeviceMessageType.DeviceInfoReplied, false));
                // Once this device's reply arrives the overlay hides, and the switch stays off
                // even though the "other" reply said on.
                await AppHost.WaitFor(() => !Busy(page));
                Assert.False(alerts.State);
                // DeviceAlert messages are expected to move the switch both on and off.
                await AppHost.Publish(Feedback, From(id, DeviceMessageType.DeviceAlert, true));
                await AppHost.WaitFor(() => alerts.State);
                await AppHost.Publish(Feedback, From(id, DeviceMessageType.DeviceAlert, false));
                await AppHost.WaitFor(() => !alerts.State);

                foreach (var on in new[] { true, false })
                {
                    // The switch starts off, so the first tap is expected to send true and the
                    // second false.
                    await AppHost.Tap(alerts);
                    var m = Next<EspDeviceAlertMessage>();
                    Assert.Equal((id, on, on), (m.DestinationId, m.EnableAlerts, m.AlertState));
                }
                // After the user's change one reply is skipped; the switch still follows the next.
                await AppHost.Publish(Feedback, From(id, DeviceMessageType.DeviceAlert, true));
                // Two identical alerts: the first is expected to be skipped after the user's
                // change, and the second sets the switch.
                await AppHost.Publish(Feedback, From(id, DeviceMessageType.DeviceAlert, true));
                await AppHost.WaitFor(() => alerts.State);
                await Back(page);
            }
        }

        [Fact]
        public async Task NoFeedback_OnlyTheLatestRequestOfTheShownPageTimesOut()
        {
            await AppHost.ResetAsync();
            var types = new[] { DeviceType.ESP_GasLeakageDetector, DeviceType.ESP_LaserDevice, DeviceType.ESP_AC_Thermostat, DeviceType.ESP_SmokeDetector };
            // The thermostat gets a Thermostat point; the other devices get an Alert_On_Off point.
            var room = await Room(types.Select(t => Dev(t, t.ToString(), (t == DeviceType.ESP_AC_Thermostat ? DevicePointType.Thermostat : DevicePointType.Alert_On_Off, 1, true))).ToArray());
            var alerts = 0;
            // Counts every alert the app raises; ResetAsync clears this hook again for the next
            // test.
            Platform.AnswerAlert = a => { alerts++; return null; };

            // The user leaves three pages while they still wait for their device.
            for (var i = 0; i < 3; i++)
            {
                // Three pages are opened in rows 0 to 2; each request is taken and the overlay
                // seen before the page is left.
                Page page = i == 0 ? await Open<GasDetectorDeviceControl>(room, i) : i == 1 ? await Open<LaserDeviceControl>(room, i) : (Page)await Open<ThermostatDeviceControl>(room, i);
                Request(types[i].ToString());
                await AppHost.WaitFor(() => Busy(page));
                await Back(page);
            }
            var smoke = await Open<SmokeDetectorDeviceControl>(room, 3);
            Request(types[3].ToString());
            // The time of the smoke page's first request; it is kept for the deadline below.
            var first = DateTime.UtcNow;
            await AppHost.WaitFor(() => Busy(smoke));
            // Half a minute on, still without an answer, the user asks again.
            await Task.Delay(TimeSpan.FromSeconds(30));
            // Single expects the smoke page to have exactly one toolbar item, the refresh.
            await AppHost.Activate(smoke.ToolbarItems.Single());
            Request(types[3].ToString());

            // Past the minute of the first request and of the left pages, the page still waits for the second.
            await Task.Delay(first.AddSeconds(63) - DateTime.UtcNow);
            // Still on the smoke page, still busy, and no alert at all: neither the first request
            // nor those of the left pages raised one, and the second request is only about 33 s
            // old.
            Assert.Equal((true, true, 0), await AppHost.OnMain(() => (AppHost.Current == smoke, Busy(smoke), alerts)));
            await Back(smoke);
        }

        [Fact]
        public async Task Gesture_AReplyWithoutEventsLeavesEveryGestureEmpty()
        {
            await AppHost.ResetAsync();
            var room = await Room(Dev(DeviceType.GestureSensor, "gesture", (DevicePointType.Gesture, 1, true)));
            var page = await Open<GestureDeviceControl>(room, 0);
            // Each answer expects a GestureEvents_Get request and the busy overlay, replies with
            // the given events, then opens the child page with the button named btnSaveHubInfo.
            async Task<GestureSetupChildPage> Answer(IEnumerable<GestureEventInfo> events)
            {
                Assert.Equal(DeviceMessageType.GestureEvents_Get, AppHost.NextOn(GestureRequest)?.MessageType);
                await AppHost.WaitFor(() => Busy(page));
                await AppHost.Publish(GestureInfo, new GestureEventMessage { MessageType = DeviceMessageType.GestureEvents_Get, DeviceUniueId = "gesture", GestureEvents = events });
                await AppHost.WaitFor(() => !Busy(page));
                await AppHost.Tap(AppHost.Find<Button>(page, "btnSaveHubInfo"));
                return await AppHost.WaitForPage<GestureSetupChildPage>();
            }
            // One event for the sensor with a single UP action.
            var up = await Answer(new[] { new GestureEventInfo { GestureDeviceUniqueId = "gesture", GestureActions = new List<GestureActionInfo>
                { new GestureActionInfo { DeviceUniqueId = "hp", DevicePointUniquePin = 1, DevicePointType = DevicePointType.On_Off, OnOffState = true, GestureType = GestureType.Up } } } });
            Assert.Single(up.ActionsData);

            // The user clears UP's only action and saves; the hub, now holding no events for the sensor, answers without any.
            await AppHost.Tap(AppHost.Find<Button>(up, "btnclearActions"));
            // The save item belongs to the page that holds the child page, reached through its
            // Parent.
            await AppHost.Activate(((Page)up.Parent).ToolbarItems.Single(t => t.Text == "save"));
            // Saving is expected to send GestureEvent_New and then return to the gesture page.
            Assert.Equal(DeviceMessageType.GestureEvent_New, AppHost.NextOn(GestureRequest)?.MessageType);
            await AppHost.WaitFor(() => AppHost.Current == page);
            // GestureEvents is null here. UP is expected to show no actions, not the action it
            // held before the clear.
            up = await Answer(null);
            Assert.Empty(up.ActionsData);
        }
    }
}
