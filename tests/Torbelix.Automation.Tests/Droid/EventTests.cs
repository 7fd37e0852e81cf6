/*
 * Drives the Android client's event and gesture screens end to end against a local hub, checking
 * both what the UI shows and the MQTT messages it exchanges. Each test resets the app and connects
 * through ConnectAsync, which saves four devices into the database. It then navigates, reads each
 * request the client publishes on the hub's request topics with NextOn, and plays the hub by
 * answering with Publish on the matching info topic. PickDevice and PickerOk walk the
 * device-action picker page, which both the event editor and the gesture setup tabs open. Steps
 * must run in order, because each one waits for the page or state that the step before it
 * produced.
 */
using System;
using System.Collections;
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
using Torbelix.Automation.Pcl.Common.Models;
using Xamarin.Forms;
using Xunit;

namespace Torbelix.Automation.Tests.Droid
{
    public class EventTests
    {
        /// <summary>
        /// All four topics are built for HubKey, the hub that ConnectAsync connects to, so the
        /// client's requests and the replies published by the tests meet on the same topics.
        /// </summary>
        const string HubKey = "hub1";
        static readonly string EventRequest = MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_EventRequest, HubKey);
        static readonly string EventInfo = MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_EventInfo, HubKey);
        static readonly string GestureRequest = MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_GestureEventRequest, HubKey);
        static readonly string GestureInfo = MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_GestureEventInfo, HubKey);

        /// <summary>Connected locally to the hub at 127.0.0.1 with a relay, a dimmer (in a room), a smoke detector and a gesture sensor saved, on the main page.</summary>
        static Task ConnectAsync() => AppHost.ConnectLocallyAsync(HubKey, hub =>
        {
            App.ConnectionStatus = ConnectionStatus.Connected;
            // The relay gets two On_Off points, which Save numbers as pins 1 and 2; the tests
            // later tick the second one and expect pin 2 in the sent action.
            Save(DeviceType.ESP_HP_OnOff, "relay", DevicePointType.On_Off, DevicePointType.On_Off);
            Save(DeviceType.Dimmer, "dimmer", DevicePointType.Dimmer);
            // The dimmer is read back by host name and given RoomId 5 in a separate update,
            // because the DeviceInfo built by Save sets no room.
            var dimmer = App.Database.GetRecord<DeviceModel>(d => d.HostName == "dimmer");
            dimmer.RoomId = 5;
            App.Database.UpdateRecord(dimmer);
            // The smoke detector and gesture sensor are saved too, but the event picker lists only
            // the switch and the dimmer, as the assert on pickDevices checks.
            Save(DeviceType.ESP_SmokeDetector, "smoke", DevicePointType.Alert_On_Off);
            Save(DeviceType.GestureSensor, "gesture", DevicePointType.Gesture);
        });

        /// <summary>
        /// UniqueId is the host name plus "-id", so "relay" becomes "relay-id" as the action
        /// asserts expect; each point's Pin is its 1-based position in points, and every point is
        /// active.
        /// </summary>
        static void Save(DeviceType type, string host, params DevicePointType[] points) =>
            App.Database.SaveDevice(new DeviceInfo
            {
                DeviceType = type, HostName = host, UniqueId = host + "-id",
                PointInfos = points.Select((p, i) => new DevicePointInfo { PointType = p, Pin = i + 1, IsActive = true }).ToList()
            });

        /// <summary>Picks a device in AddEditEventDeviceActions by its name; returns the point views.</summary>
        static async Task<List<View>> PickDevice(string name)
        {
            // The device is selected on the main thread by its position in the picker's items; a
            // name that is not listed gives index -1. The deviceContainer children are read right
            // after the selection, so they are the chosen device's point views, for example two
            // for the relay.
            var picker = await AppHost.WaitForPage<AddEditEventDeviceActions>();
            return await AppHost.OnMain(() =>
            {
                var pick = AppHost.Find<Picker>(picker, "pickDevices");
                pick.SelectedIndex = pick.Items.IndexOf(name);
                return AppHost.Find<StackLayout>(picker, "deviceContainer").Children.ToList();
            });
        }

        /// <summary>
        /// Single throws unless exactly one button on the current page reads "Ok".
        /// </summary>
        static Task PickerOk() => AppHost.OnMain(() =>
            AppHost.Tap(AppHost.All<Button>(AppHost.Current).Single(b => b.Text == "Ok")));

        /// <summary>
        /// Loads the event list from a simulated hub reply, opens one event's view page, then
        /// deletes that event through its context menu.
        /// </summary>
        [Fact]
        public async Task EventList_GetsEventsFromTheHub_ViewsAndDeletesOne()
        {
            await AppHost.ResetAsync();
            await ConnectAsync();
            await AppHost.OpenMenu("Events");
            var page = await AppHost.WaitForPage<EventListPage>();

            // Opening the list publishes an Events_Get request, and the busy overlay is awaited
            // before the reply is sent, so the reply answers a request that is still pending.
            var get = AppHost.NextOn(EventRequest);
            Assert.Equal(DeviceMessageType.Events_Get, Assert.IsType<EventMessage>(get).MessageType);
            await AppHost.WaitFor(() => AppHost.Find<Grid>(page, "busyContainer").IsVisible);

            var wake = new EventModelInfo { UniqueId = "e1", Name = "Wake up", Description = "lights on", Time = TimeSpan.FromHours(7), Date = DateTime.Today, DeviceActions = new List<EventActionInfo>() };
            await AppHost.Publish(EventInfo, new EventMessage { MessageType = DeviceMessageType.Events_Get, Events = new List<EventModelInfo> { wake, new EventModelInfo { UniqueId = "e2", Name = "Sleep" } } });
            var list = AppHost.Find<ListView>(page, "LvEvents");
            // The list counts as loaded only once it has an items source and the overlay has gone.
            await AppHost.WaitFor(() => list.ItemsSource != null && !AppHost.Find<Grid>(page, "busyContainer").IsVisible);

            // TemplatedItems holds the cells made from the list's template, in item order, so
            // index 0 is "Wake up" and index 1 is "Sleep"; they are read on the main thread.
            var row = await AppHost.OnMain(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems[0]);
            var cell = Assert.IsType<TextCell>(row);
            Assert.Equal("Wake up", cell.Text);
            Assert.Equal("Sleep", await AppHost.OnMain(() => ((TextCell)((ITemplatedItemsView<Cell>)list).TemplatedItems[1]).Text));

            await AppHost.Activate(cell.ContextActions.Single(m => m.Text == "View"));
            var view = await AppHost.WaitForPage<ViewEventPage>();
            Assert.Equal("Wake up", Assert.IsType<EventModelInfo>(view.BindingContext).Name);
            Assert.Equal("Wake up", view.Title);
            await AppHost.OnMain(() => view.Navigation.PopAsync());
            await AppHost.WaitForPage<EventListPage>();

            // The Delete action sends Event_Delete carrying the whole event, so both its id and
            // its name are checked.
            await AppHost.Activate(cell.ContextActions.Single(m => m.Text == "Delete"));
            var delete = Assert.IsType<EventMessage>(AppHost.NextOn(EventRequest));
            Assert.Equal(DeviceMessageType.Event_Delete, delete.MessageType);
            Assert.Equal(new[] { "e1" }, delete.Events.Select(e => e.UniqueId));
            Assert.Equal("Wake up", delete.Events.Single().Name);
            // The list is asked for again, so the deleted event leaves the screen.
            Assert.Equal(DeviceMessageType.Events_Get, AppHost.NextOn(EventRequest)?.MessageType);
        }
            /// <summary>
            /// Creates an event through the editor: validation toasts, the default date and time
            /// under a forced time zone, recurring days and two device actions, then checks the
            /// Event_New payload.
            /// </summary>
            [Fact]
        public async Task CreateEvent_WithRecurringDaysAndDeviceActions_PublishesEventNew()
        {
            await AppHost.ResetAsync();
            await ConnectAsync();
            await AppHost.OpenMenu("Events");
            var list = await AppHost.WaitForPage<EventListPage>();
            // The initial Events_Get is consumed here, so that the later NextOn calls see only
            // what saving publishes; the empty reply lets the overlay clear.
            Assert.NotNull(AppHost.NextOn(EventRequest));
            await AppHost.Publish(EventInfo, new EventMessage { MessageType = DeviceMessageType.Events_Get, Events = new List<EventModelInfo>() });
            await AppHost.WaitFor(() => !AppHost.Find<Grid>(list, "busyContainer").IsVisible);

            // Made at 23:57 (this machine's zone moved there), the event is due five minutes later: tomorrow.
            var utc = DateTime.UtcNow.TimeOfDay;
            // This is the offset that makes local time 23:57, wrapped into -720 to 719 minutes.
            // For example, at 10:00 UTC (600 min) it is 1437 − 600 = 837, then (837 + 2160) % 1440
            // = 117, then 117 − 720 = −603, and 10:00 minus 10:03 is 23:57 of the previous day.
            var offset = TimeSpan.FromMinutes(((23 * 60 + 57 - (int)utc.TotalMinutes) % 1440 + 1440 + 720) % 1440 - 720);
            // A small TZif file is written to a temp path, holding the computed offset in seconds
            // as the zone's offset.
            var zone = System.IO.Path.GetTempFileName();
            // BitConverter follows the machine's byte order; reversing its bytes gives the
            // big-endian integers TZif stores wherever that order is little-endian.
            byte[] BigEndian(int v) => BitConverter.GetBytes(v).Reverse().ToArray();
            System.IO.File.WriteAllBytes(zone, "TZif"u8.ToArray().Concat(new byte[16]).Concat(new[] { 0, 0, 0, 0, 1, 4 }.SelectMany(BigEndian))
                .Concat(BigEndian((int)offset.TotalSeconds)).Concat(new byte[2]).Concat("TST\0"u8.ToArray()).ToArray());
            // TZ is pointed at the file and ClearCachedData makes TimeZoneInfo and DateTime.Today
            // read the new zone; the old value is kept so it can be put back.
            var machineZone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
            await AppHost.Tap(AppHost.Find<Button>(list, "btnCreateNewEvent"));
            var page = await AppHost.WaitForPage<AddEditEventPage>();
            // Tomorrow is computed while the forced zone is still active, so it is the forced
            // zone's date; 23:57 plus five minutes is 00:02 on that date, hence the 0 to 5 minute
            // range checked below.
            var (date, time, tomorrow) = (page.Model.Date, page.Model.Time, DateTime.Today.AddDays(1));
            // The machine zone is restored before any assert, so a failing assert does not leave
            // TZ pointing at the temp file.
            Environment.SetEnvironmentVariable("TZ", machineZone);
            TimeZoneInfo.ClearCachedData();
            Assert.Equal(tomorrow, date);
            Assert.InRange(time, TimeSpan.Zero, TimeSpan.FromMinutes(5));
            var save = page.ToolbarItems.Single(t => t.Text == "save");
            // The first entry is taken as the event name and the second as its description,
            // following the order of the Entry views on the page.
            var entries = AppHost.All<Entry>(page).ToList();

            await AppHost.Activate(save);
            await AppHost.WaitForToast("Invalid Event name!");
            await AppHost.OnMain(() => { entries[0].Text = "Morning"; entries[1].Text = "Lights on"; });
            await AppHost.Activate(save);
            await AppHost.WaitForToast("No action added for the event!");

            // A device picked with nothing ticked adds no action.
            var addActions = AppHost.All<Button>(page).Single(b => b.Text == "Add device actions");
            await AppHost.Tap(addActions);
            await PickDevice("High Power Switch");
            await PickerOk();
            await AppHost.WaitForPage<AddEditEventPage>();
            // The toast log is cleared under its lock, so the next WaitForToast has to see a new
            // toast, not the one already shown above.
            lock (Android.Widget.Toast.Shown) Android.Widget.Toast.Shown.Clear();
            await AppHost.Activate(save);
            await AppHost.WaitForToast("No action added for the event!");
            // No event request is expected here, and the editor stays open.
            Assert.Null(AppHost.NextOn(EventRequest, 500));
            Assert.Same(page, AppHost.Current);

            // A one-off date first, then recurring on Monday and Friday at 06:30 instead.
            await AppHost.OnMain(() =>
            {
                // The date is set while the event is still one-off; toggling the page's only
                // switch makes it recurring, which swaps pnlDate for pnlDaySelection. The chosen
                // date is still sent, as the Date assert below shows.
                Assert.True(AppHost.Find<StackLayout>(page, "pnlDate").IsVisible);
                AppHost.Find<DatePicker>(page, "ctDatePicker").Date = DateTime.Today.AddDays(1);
                AppHost.All<Switch>(page).Single().IsToggled = true;
                AppHost.All<TimePicker>(page).Single().Time = new TimeSpan(6, 30, 0);
                Assert.False(AppHost.Find<StackLayout>(page, "pnlDate").IsVisible);
                Assert.True(AppHost.Find<StackLayout>(page, "pnlDaySelection").IsVisible);
            });
            // Sunday is tapped twice, which selects it and then clears it again, so only Monday |
            // Friday is sent.
            foreach (var day in new[] { DaySelection.Monday, DaySelection.Friday, DaySelection.Sunday, DaySelection.Sunday })
                await AppHost.Tap(AppHost.All<TorbelixToggleButton>(page).Single(b => (DaySelection)b.CommandParameter == day));

            await AppHost.Tap(addActions);
            var picker = await AppHost.WaitForPage<AddEditEventDeviceActions>();
            Assert.Equal(new[] { "High Power Switch", "Smart Dimmer" }, (await AppHost.OnMain(() => AppHost.Find<Picker>(picker, "pickDevices").Items.ToList())).OrderBy(n => n));
            var relayPoints = await PickDevice("High Power Switch");
            // Only the relay's second point (pin 2) is ticked and switched on; the first point is
            // left unticked.
            Assert.Equal(2, relayPoints.Count);
            await AppHost.OnMain(() =>
            {
                AppHost.All<CheckBox>(relayPoints[1]).Single().IsChecked = true;
                AppHost.All<Switch>(relayPoints[1]).Single().IsToggled = true;
            });
            await PickerOk();
            await AppHost.WaitForPage<AddEditEventPage>();

            await AppHost.Tap(addActions);
            var dimmerPoints = await PickDevice("Smart Dimmer");
            await AppHost.OnMain(() =>
            {
                AppHost.All<CheckBox>(dimmerPoints.Single()).Single().IsChecked = true;
                AppHost.All<DimmerControl>(dimmerPoints.Single()).Single().Value = 60;
            });
            await PickerOk();
            await AppHost.WaitForPage<AddEditEventPage>();

            // The added actions are grouped per device, with the device name as heading and its
            // type text as subheading, and each action's value is shown as ON or as a percentage.
            var groups = await AppHost.OnMain(() => ((IEnumerable)AppHost.Find<ListView>(page, "lvDeviceActions").ItemsSource).Cast<DeviceActionGroup>().ToList());
            Assert.Equal(new[] { "High Power Switch", "Smart Dimmer" }, groups.Select(g => g.Heading));
            Assert.Equal(new[] { "On/Off High Powered Switch", "Dimmer/Fan Control" }, groups.Select(g => g.SubHeading));
            Assert.Equal(new[] { "ON" }, groups[0].Select(a => a.DisplayActionData));
            Assert.Equal(new[] { "60%" }, groups[1].Select(a => a.DisplayActionData));

            await AppHost.Activate(save);
            var sent = Assert.IsType<EventMessage>(AppHost.NextOn(EventRequest));
            Assert.Equal(DeviceMessageType.Event_New, sent.MessageType);
            var ev = sent.Events.Single();
            Assert.Equal(("Morning", "Lights on", true, DaySelection.Monday | DaySelection.Friday, new TimeSpan(6, 30, 0)), (ev.Name, ev.Description, ev.IsRecurring, ev.DaySelection, ev.Time));
            Assert.Equal(DateTime.Today.AddDays(1), ev.Date);
            // Only the ticked points, each with its type.
            Assert.Equal(new[] { ("dimmer-id", 1, DevicePointType.Dimmer, false, 60), ("relay-id", 2, DevicePointType.On_Off, true, 0) },
                ev.DeviceActions.Select(a => (a.DeviceUniqueId, a.DevicePointUniquePin, a.DevicePointType, a.OnOffState, a.DimmLevel)).OrderBy(a => a.DeviceUniqueId));
            // After a successful save the editor goes back to the event list.
            await AppHost.WaitForPage<EventListPage>();
        }

        /// <summary>
        /// Loads a gesture sensor's actions from a simulated hub reply, edits them per gesture tab
        /// and checks the GestureEvent_New payload and the reload afterwards.
        /// </summary>
        [Fact]
        public async Task Gestures_GetsActionsFromTheHub_SetsThemUpPerGestureAndPublishesGestureEventNew()
        {
            await AppHost.ResetAsync();
            await ConnectAsync();
            // The gesture sensor is looked up among the selected hub's saved devices, and its
            // control page is pushed directly onto the detail navigation.
            var device = await AppHost.OnMain(() => App.Database.GetAllDevices(App.SelecedHub).Single(d => d.DeviceType == DeviceType.GestureSensor));
            await AppHost.OnMain(() => ((MainPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new GestureDeviceControl(device) { BindingContext = device }));
            var control = await AppHost.WaitForPage<GestureDeviceControl>();

            // Opening the control asks for that device's gesture events, keyed by the property
            // named DeviceUniueId.
            var get = Assert.IsType<GestureEventMessage>(AppHost.NextOn(GestureRequest));
            Assert.Equal((DeviceMessageType.GestureEvents_Get, "gesture-id"), (get.MessageType, get.DeviceUniueId));
            await AppHost.WaitFor(() => AppHost.Find<Grid>(control, "busyContainer").IsVisible);
            // The reply holds two actions: UP switches the relay's pin 1 on, and LEFT sets the
            // dimmer's pin 1 to 40.
            await AppHost.Publish(GestureInfo, new GestureEventMessage
            {
                MessageType = DeviceMessageType.GestureEvents_Get, DeviceUniueId = "gesture-id",
                GestureEvents = new List<GestureEventInfo> { new GestureEventInfo { GestureDeviceUniqueId = "gesture-id", GestureActions = new List<GestureActionInfo>
                {
                    new GestureActionInfo { DeviceUniqueId = "relay-id", DevicePointUniquePin = 1, DevicePointType = DevicePointType.On_Off, OnOffState = true, GestureType = GestureType.Up },
                    new GestureActionInfo { DeviceUniqueId = "dimmer-id", DevicePointUniquePin = 1, DevicePointType = DevicePointType.Dimmer, DimmLevel = 40, GestureType = GestureType.Left },
                } } }
            });
            await AppHost.WaitFor(() => !AppHost.Find<Grid>(control, "busyContainer").IsVisible);

            // The control's button opens a GestureDeviceSetup whose child pages are one tab per
            // gesture, in the order asserted below.
            await AppHost.Tap(AppHost.Find<Button>(control, "btnSaveHubInfo"));
            var setup = await AppHost.WaitForPage<GestureSetupChildPage>();
            var tabs = ((GestureDeviceSetup)setup.Parent).Children.Cast<GestureSetupChildPage>().ToList();
            Assert.Equal(new[] { "UP", "DOWN", "LEFT", "RIGHT", "HOLD" }, tabs.Select(t => t.Title));
            // Joins the trimmed text of every non-FaLabel label under pnlActions with "|", giving
            // "" for a tab with no actions.
            string Shown(GestureSetupChildPage tab) => string.Join("|", AppHost.All<Label>(AppHost.Find<StackLayout>(tab, "pnlActions")).Where(l => !(l is FaLabel)).Select(l => l.Text.Trim()));
            Assert.Equal("High Power Switch|On Off Switch     ON", await AppHost.OnMain(() => Shown(tabs[0])));
            Assert.Equal("Smart Dimmer|Dimmer     40%", await AppHost.OnMain(() => Shown(tabs[2])));

            // DOWN: the relay's second point, picked twice: the second pick updates it.
            await AppHost.OnMain(() => ((TabbedPage)setup.Parent).CurrentPage = tabs[1]);
            // The same relay point is picked twice on the DOWN tab, first on and then off; the tab
            // then shows a single OFF action, so the second pick replaced the first.
            foreach (var on in new[] { true, false })
            {
                await AppHost.Tap(AppHost.Find<Button>(tabs[1], "btnSaveHubInfo"));
                var points = await PickDevice("High Power Switch");
                await AppHost.OnMain(() =>
                {
                    AppHost.All<CheckBox>(points[1]).Single().IsChecked = true;
                    AppHost.All<Switch>(points[1]).Single().IsToggled = on;
                });
                await PickerOk();
                await AppHost.WaitFor(() => AppHost.Current == tabs[1]);
            }
            Assert.Equal("High Power Switch|On Off Switch     OFF", await AppHost.OnMain(() => Shown(tabs[1])));
            // Clearing the UP tab removes the relay action that the hub had sent.
            await AppHost.Tap(AppHost.Find<Button>(tabs[0], "btnclearActions"));
            Assert.Equal("", await AppHost.OnMain(() => Shown(tabs[0])));

            await AppHost.Activate(((Page)setup.Parent).ToolbarItems.Single(t => t.Text == "save"));
            var sent = Assert.IsType<GestureEventMessage>(AppHost.NextOn(GestureRequest));
            Assert.Equal(DeviceMessageType.GestureEvent_New, sent.MessageType);
            var ev = sent.GestureEvents.Single();
            Assert.Equal("gesture-id", ev.GestureDeviceUniqueId);
            // The sent event keeps DOWN with the relay's pin 2 off and LEFT with the dimmer at 40;
            // UP no longer appears.
            Assert.Equal(new[] { (GestureType.Down, "relay-id", 2, false, 0), (GestureType.Left, "dimmer-id", 1, false, 40) },
                ev.GestureActions.Select(a => (a.GestureType, a.DeviceUniqueId, a.DevicePointUniquePin, a.OnOffState, a.DimmLevel)));
            await AppHost.WaitForPage<GestureDeviceControl>();

            // Back on the page the hub's list is asked for again: UP, which it no longer holds, stays empty.
            Assert.Equal(DeviceMessageType.GestureEvents_Get, AppHost.NextOn(GestureRequest)?.MessageType);
            await AppHost.WaitFor(() => AppHost.Find<Grid>(control, "busyContainer").IsVisible);
            // The hub's reply is the event just sent, so after the reload UP shows nothing and
            // DOWN shows the relay OFF.
            await AppHost.Publish(GestureInfo, new GestureEventMessage { MessageType = DeviceMessageType.GestureEvents_Get, DeviceUniueId = "gesture-id", GestureEvents = new List<GestureEventInfo> { ev } });
            await AppHost.WaitFor(() => !AppHost.Find<Grid>(control, "busyContainer").IsVisible);
            await AppHost.Tap(AppHost.Find<Button>(control, "btnSaveHubInfo"));
            setup = await AppHost.WaitForPage<GestureSetupChildPage>();
            tabs = ((GestureDeviceSetup)setup.Parent).Children.Cast<GestureSetupChildPage>().ToList();
            Assert.Equal(new[] { "", "High Power Switch|On Off Switch     OFF" }, await AppHost.OnMain(() => tabs.Take(2).Select(Shown).ToArray()));
        }
    }
}
