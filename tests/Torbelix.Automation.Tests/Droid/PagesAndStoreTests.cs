/*
 * Walks the app through each of its pages the way a user would, then checks the hub, device and
 * room store and the room-name rule. The first test seeds a hub, a room and devices, then goes
 * from the start pages through the hub list, the menu pages, the rooms editor, events and every
 * device's control page. Each step goes through Open, which runs a tap through AppHost.OnMain and
 * waits until Shown finds a page of the wanted type at or above AppHost.Current. Open then uses
 * AssertNamed to check that every x:Name in that page's embedded XAML was found. Close and
 * CancelBusy leave pages and busy overlays in the same polling way. The second test calls
 * App.Database directly and runs RoomNameBehaviour on a bound Entry, and both tests start from
 * AppHost.ResetAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Torbelix.Automation.Client;
using Torbelix.Automation.Client.Views.DeviceUserControls;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Mobile.Client.Views;
using Torbelix.Automation.Mobile.Client.Views.Behaviours;
using Torbelix.Automation.Pcl.Common.Models;
using Xamarin.Forms;
using Xunit;
using MainPage = Torbelix.Automation.Mobile.Client.Views.MainPage;

namespace Torbelix.Automation.Tests.Droid
{
    /// <summary>
    /// The Xaml map is built once, when the type is first used, from the resources of App's
    /// assembly, and both tests share it.
    /// </summary>
    public class PagesAndStoreTests
    {
        /// <summary>
        /// This is the XAML 2009 namespace, under which the x:Class and x:Name attributes are
        /// looked up.
        /// </summary>
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";

        /// <summary>Each page's XAML as the app embeds it, by its x:Class.</summary>
        static readonly Dictionary<string, XDocument> Xaml = typeof(App).Assembly.GetManifestResourceNames()
            .Where(n => n.EndsWith(".xaml"))
            .Select(n => { using (var s = typeof(App).Assembly.GetManifestResourceStream(n)) return XDocument.Load(s); })
            .ToDictionary(d => (string)d.Root.Attribute(X + "Class"));

        /// <summary>
        /// This test runs as one long scenario, and each step relies on the pages and records left
        /// by the steps before it. Reordering steps can break later lookups such as row 0 or
        /// ModalStack[0].
        /// </summary>
        [Fact]
        public async Task EveryPage_OpensWithItsCallersBindingContext()
        {
            // The reset comes before seeding, so the ids, row orders and counts asserted below
            // start from a known store.
            await AppHost.ResetAsync();
            var hub = new HubModel { HubName = "Home", HubIpAddress = "127.0.0.1", HubKey = "hub-1" };
            var room = new RoomModel { Name = "Living", IsNew = true };
            // Seeding runs inside OnMain, and the hub must be inserted first because its Id is
            // read by the room and every device.
            await AppHost.OnMain(() =>
            {
                App.Database.InsertRecord(hub);
                // The room can point at the hub only after InsertRecord has given the hub its Id.
                room.HubModelId = hub.Id;
                App.Database.SaveRoom(room);
                // In the room, in the order RoomDevicesPage lists them; the touch board is left free.
                Device(hub, room.Id, DeviceType.ESP_AC_Thermostat, DevicePointType.Thermostat);
                Device(hub, room.Id, DeviceType.ESP_LaserDevice, DevicePointType.Alert_On_Off);
                Device(hub, room.Id, DeviceType.ESP_GasLeakageDetector, DevicePointType.Alert_On_Off);
                Device(hub, room.Id, DeviceType.ESP_SmokeDetector, DevicePointType.Alert_On_Off);
                Device(hub, room.Id, DeviceType.GestureSensor, DevicePointType.Gesture);
                Device(hub, room.Id, DeviceType.SmartTouchBoard, DevicePointType.On_Off, DevicePointType.Dimmer);
                Device(hub, room.Id, DeviceType.ESP_STB_IR, DevicePointType.IR_STB_TataSky);
                // Room id 0 leaves the touch board in no room. Later it is the single device that
                // the room editor's DeviceList offers, and the one GetAllDevices returns for the
                // event steps.
                Device(hub, 0, DeviceType.ESP_TouchBoard, DevicePointType.On_Off, DevicePointType.Dimmer);
            });

            // The start: Splash, then the hub list (App.OnStart).
            await Open<Splash>(() => Application.Current.MainPage = new Splash());
            // Open finds HubListPage even though MainPage is a NavigationPage, because Shown
            // starts from the current page and walks up its parents.
            var hubs = await Open<HubListPage>(() => Application.Current.MainPage = new NavigationPage(new HubListPage()));
            // A second tap on Save while the page closes saves nothing more and ends nothing.
            var add = await Open<HubAddEditPage>(() => ((IMenuItemController)hubs.ToolbarItems.Single()).Activate());
            // All three entries are filled in one OnMain call, so Save sees the name, key and
            // address together.
            await AppHost.OnMain(() => { AppHost.Find<Entry>(add, "txtHubName").Text = "Office"; AppHost.Find<Entry>(add, "txtHubId").Text = "hub-2"; AppHost.Find<Entry>(add, "txtHubIp").Text = "127.0.0.1"; });
            // After the first Save, the wait below needs both conditions: the list page is current
            // again and two hubs are stored.
            await AppHost.OnMain(() => Click(add, "Save"));
            await AppHost.WaitFor(() => AppHost.Current == hubs && App.Database.GetAllRecords<HubModel>().Count() == 2);
            // The second Save goes to the page that has already been left, and the one-second
            // delay gives any late save time to show up before the names are checked.
            await AppHost.OnMain(() => Click(add, "Save"));
            await Task.Delay(1000);
            // Stored order is expected to be insert order: Home from seeding, then Office from the
            // page.
            Assert.Equal(new[] { "Home", "Office" }, App.Database.GetAllRecords<HubModel>().Select(h => h.HubName));
            // Row 0 is the seeded Home hub. Its Edit context action opens the edit page, which is
            // closed again without saving.
            await Close(await Open<HubAddEditPage>(() => ContextAction(AppHost.Find<ListView>(hubs, "lvHubs"), 0, "Edit")));
            // A row tap, not a context action, is what leads to WelcomePage and sets
            // App.SelecedHub.
            await Open<WelcomePage>(() => Tap(AppHost.Find<ListView>(hubs, "lvHubs"), 0));
            Assert.Equal(hub.Id, App.SelecedHub.Id);

            // Connected (as WelcomePage ends): the master menu over the dashboard.
            var main = await Open<MainPage>(() => { App.ConnectionStatus = ConnectionStatus.Connected; Application.Current.MainPage = new MainPage(); });
            // The master menu is found by its x:Name on MainPage, and Menu uses the same lookup
            // from Application.Current.MainPage.
            var master = AppHost.Find<MasterPage>(main, "masterPage");
            AssertNamed(master);
            // ConnectionStatus is set before MainPage is constructed, so the page starts in the
            // connected state that this label text reflects.
            Assert.Equal("Connected over WiFi (Local)", AppHost.Find<Label>(master, "lblConnectionStatus").Text);
            // The tap is empty because the dashboard is already showing, so Open only waits for it
            // and checks it.
            await Open<Dashboard>(() => { });

            // The Settings item shows a tabbed page whose first tab is the mode page, and the next
            // Open finds the SettingsTabPage as that tab's parent.
            await Open<CommunicationModeSettingsPage>(() => Menu("Settings"));
            // No action is needed: SettingsTabPage is reached by walking up from the current tab.
            var settings = await Open<SettingsTabPage>(() => { });
            // Children[1] is the database setup tab. Selecting it makes that page current.
            await Open<DeviceDbSetupPage>(() => settings.CurrentPage = settings.Children[1]);
            await Open<AboutPage>(() => Menu("About"));

            var rooms = await Open<RoomList>(() => Menu("Rooms Editor"));
            // Row 0 of LvRooms is the only seeded room, so the editor must be bound to it.
            var editor = await Open<RoomEditorPage>(() => ContextAction(AppHost.Find<ListView>(rooms, "LvRooms"), 0, "Edit"));
            Assert.Equal(room.Id, ((RoomModel)editor.BindingContext).Id);
            // Tapped twice, "Add devices" opens two lists: the covered one reports first (nothing),
            // the top one its pick; closing the covered one after that changes nothing.
            var second = await Open<DeviceList>(() => { Click(editor, "Add devices"); Click(editor, "Add devices"); });
            // Both lists are on the modal stack, and index 0 is the covered one, pushed by the
            // first click.
            var first = (DeviceList)Application.Current.MainPage.Navigation.ModalStack[0];
            ((IEnumerable<DeviceModel>)second.BindingContext).Single().IsSelected = true;
            // Ok on the top list hands its single ticked device to the editor, before Cancel is
            // sent to the covered list.
            await AppHost.OnMain(() => Click(second, "Ok"));
            await AppHost.OnMain(() => Click(first, "Cancel"));
            await AppHost.WaitFor(() => AppHost.Current == editor);
            // The free touch board is the only device offered, so its host name esp-ESP_TouchBoard
            // ends the editor's device list.
            Assert.Equal("esp-ESP_TouchBoard", ((RoomModel)editor.BindingContext).Devices.Last().HostName);
            // The image button is matched by having an ImageSource rather than by its text.
            await Close(await Open<ImageSelectionPage>(() => Click(editor, b => b.ImageSource != null)));
            // Row 0 of LvRoomDevices is the room's first device, and its editor must build rows in
            // devicePointContainer.
            var deviceEditor = await Open<DeviceEditorPage>(() => ContextAction(AppHost.Find<ListView>(editor, "LvRoomDevices"), 0, "Edit"));
            Assert.NotEmpty(AppHost.Find<StackLayout>(deviceEditor, "devicePointContainer").Children);
            await Close(deviceEditor);
            // The editor is left by back navigation, not by its save action.
            await Close(editor);

            var events = await Open<EventListPage>(() => Menu("Events"));
            // The events page shows its busy overlay on opening, and it is cancelled before any
            // other button is clicked.
            await CancelBusy(events);
            var newEvent = await Open<AddEditEventPage>(() => Click(events, "Create new event"));
            var actions = await Open<AddEditEventDeviceActions>(() => Click(newEvent, "Add device actions"));
            // Picking the first device must fill deviceContainer with controls for that device.
            await AppHost.OnMain(() => AppHost.Find<Picker>(actions, "pickDevices").SelectedIndex = 0);
            Assert.NotEmpty(AppHost.Find<StackLayout>(actions, "deviceContainer").Children);
            await Close(actions);
            // Here GetAllDevices returns exactly one device for the hub, and
            // EditEventDeviceActions is built from it.
            var free = App.Database.GetAllDevices(hub).Single();
            // EditEventDeviceActions is pushed directly as a modal, since it takes a device in its
            // constructor rather than being opened by a button.
            await Close(await Open<EditEventDeviceActions>(() => newEvent.Navigation.PushModalAsync(new EditEventDeviceActions(free))));
            await Close(newEvent);
            // ViewEventPage gets an event with an empty action list, which checks that the page
            // loads with nothing to show.
            await Close(await Open<ViewEventPage>(() => events.Navigation.PushAsync(new ViewEventPage(new EventModelInfo { Name = "Morning", DeviceActions = new List<EventActionInfo>() }))));

            // Dashboard -> room -> each device's control page, as RoomDevicesPage picks it.
            var dashboard = await Open<Dashboard>(() => Menu("Dashboard"));
            // Row 0 of the dashboard's LvRooms is the seeded room.
            var devicesPage = await Open<RoomDevicesPage>(() => Tap(AppHost.Find<ListView>(dashboard, "LvRooms"), 0));
            // Maps each room device type to the page RoomDevicesPage should open for it. The smart
            // touch board and the set-top box share RoomControllerPage.
            var pageOf = new Dictionary<DeviceType, Type>
            {
                [DeviceType.ESP_AC_Thermostat] = typeof(ThermostatDeviceControl), [DeviceType.ESP_LaserDevice] = typeof(LaserDeviceControl),
                [DeviceType.ESP_GasLeakageDetector] = typeof(GasDetectorDeviceControl), [DeviceType.ESP_SmokeDetector] = typeof(SmokeDetectorDeviceControl),
                [DeviceType.GestureSensor] = typeof(GestureDeviceControl), [DeviceType.SmartTouchBoard] = typeof(RoomControllerPage), [DeviceType.ESP_STB_IR] = typeof(RoomControllerPage),
            };
            // Row i of LvDevices is tapped for roomDevices[i], so both must list the devices in
            // the same order.
            var roomDevices = App.Database.GetRoomDevices(room).ToList();
            // There are seven room devices, one per map entry; the free touch board is not among
            // them.
            Assert.Equal(pageOf.Count, roomDevices.Count);
            for (int i = 0; i < roomDevices.Count; i++)
            {
                // Open<Page> is given the concrete type from the map, so one call covers every
                // device type.
                var control = await Open<Page>(() => Tap(AppHost.Find<ListView>(devicesPage, "LvDevices"), i), pageOf[roomDevices[i].DeviceType]);
                Assert.Equal(roomDevices[i].UniqueId, ((DeviceModel)control.BindingContext).UniqueId);
                // Every control page except the set-top box one is expected to raise a busy
                // overlay that the test cancels.
                if (roomDevices[i].DeviceType != DeviceType.ESP_STB_IR)
                    await CancelBusy(control);
                else
                {
                    // The remote page is bound to the device point, not the device, so its
                    // PointType is checked.
                    var stb = await Open<SetTopBoxController>(() => Click(control, "Remote"));
                    Assert.Equal(DevicePointType.IR_STB_TataSky, ((DevicePointModel)stb.BindingContext).PointType);
                    var keypad = await Open<Keypad>(() => Click(stb, "Keypad"));
                    await AppHost.OnMain(() => Click(keypad, "Ok"));
                    // The test waits on the keypad's PageClosedTask rather than on navigation.
                    await AppHost.WaitFor(() => keypad.PageClosedTask.IsCompleted);
                    await Close(stb);
                }
                if (control is GestureDeviceControl)
                {
                    // The gesture page's setup is opened through the button named btnSaveHubInfo.
                    var setup = await Open<GestureDeviceSetup>(() => AppHost.Find<Button>(control, "btnSaveHubInfo").SendClicked());
                    // The setup page has five child pages, and each one is checked against its own
                    // XAML.
                    Assert.Equal(5, setup.Children.Count);
                    foreach (var child in setup.Children)
                        AssertNamed(child);
                    await Close(setup);
                }
                if (control is RoomControllerPage)
                    Assert.True(AppHost.Find<StackLayout>(control, "deviceContainer").Children.Count > 1);
                await Close(control);
            }

            // Exit must clear the selected hub and go back to the hub list, which the wait below
            // polls for.
            await AppHost.OnMain(() => Menu("Exit"));
            await AppHost.WaitFor(() => AppHost.Current is HubListPage && App.SelecedHub == null);
        }

        /// <summary>
        /// Uses App.Database directly, apart from the rule check, which runs inside OnMain.
        /// </summary>
        [Fact]
        public async Task Store_KeepsHubs_AndRoomNamesFollowTheRule()
        {
            await AppHost.ResetAsync();
            var db = App.Database;
            // The SQLite connection's database path must start with the HOME directory.
            Assert.StartsWith(Environment.GetEnvironmentVariable("HOME"), DependencyService.Get<ISqlite>().GetConnection().DatabasePath);

            var hub = new HubModel { HubName = "Home", HubIpAddress = "127.0.0.1", HubKey = "hub-1" };
            // InsertRecord returns true and gives hub its Id, which the update, lookup and delete
            // calls below use.
            Assert.True(db.InsertRecord(hub));
            // A hub without a HubKey is still stored.
            Assert.True(db.InsertRecord(new HubModel { HubName = "Office", HubIpAddress = "127.0.0.1" }));
            Assert.Equal(new[] { "Home", "Office" }, db.GetAllRecords<HubModel>().Select(h => h.HubName));
            hub.HubName = "Cottage";
            Assert.True(db.UpdateRecord(hub));
            Assert.Equal("Cottage", db.GetRecord<HubModel>(hub.Id).HubName);
            Assert.True(db.DeleteRecord(hub));
            // Deleting an id that is already gone returns false.
            Assert.False(db.DeleteRecord<HubModel>(hub.Id));
            Assert.Equal(new[] { "Office" }, db.GetAllRecords<HubModel>().Select(h => h.HubName));

            // A batch of a stored hub and a new one: the stored one is updated, the new one added.
            var office = db.GetAllRecords<HubModel>().Single();
            office.HubName = "Head office";
            // The delegate decides which stored record r a model m updates; matching by Id updates
            // office, and Barn matches nothing and is added.
            Assert.True(db.InsertOrUpdateMany(new[] { office, new HubModel { HubName = "Barn" } }, (m, r) => r.Id == m.Id));
            Assert.Equal(new[] { "Head office", "Barn" }, db.GetAllRecords<HubModel>().Select(h => h.HubName));

            // The hub's device list replaces the stored one; a device without points is kept, and
            // no list at all leaves the stored devices as they are.
            App.SelecedHub = office;
            // esp-1 has one active point, while esp-2 is given no PointInfos at all.
            var board = new DeviceInfo { HostName = "esp-1", UniqueId = "u1", DeviceType = DeviceType.ESP_TouchBoard, PointInfos = new[] { new DevicePointInfo { DeviceName = "esp-1", PointType = DevicePointType.On_Off, IsActive = true } } };
            // SaveDevices takes no hub, and the devices end up under office, the hub set in
            // App.SelecedHub just before.
            db.SaveDevices(new[] { board, new DeviceInfo { HostName = "esp-2", UniqueId = "u2", DeviceType = DeviceType.ESP_SmokeDetector } });
            // A null list is passed while office is still selected, and the devices stored by the
            // previous call must survive it.
            db.SaveDevices(null);
            // The selection is cleared before the read, so GetAllDevices(office) is checked
            // without it.
            App.SelecedHub = null;
            // Each entry is the unique id and the point count: u1 keeps its one point and u2 is
            // stored with none.
            Assert.Equal(new[] { "u1:1", "u2:0" }, db.GetAllDevices(office).Select(d => d.UniqueId + ":" + d.Points.Count()));

            var kitchen = new RoomModel { Name = "Kitchen" };
            Assert.True(db.SaveRoom(kitchen));
            // The behaviour and the Entry are built inside OnMain, and the rule's results come
            // back as a list of strings.
            var errors = await AppHost.OnMain(() =>
            {
                var rule = new RoomNameBehaviour();
                var entry = new Entry { BindingContext = new RoomModel() };
                // Entry.Text binds two-way by default, so each text written below also sets the
                // bound RoomModel's Name.
                entry.SetBinding(Entry.TextProperty, "Name");
                entry.Behaviors.Add(rule);
                var seen = new List<string>();
                // A blank name gives Invalid room name!; " kitchen " clashes with the stored
                // Kitchen despite the case and spaces; Bedroom is free.
                foreach (var text in new[] { "  ", " kitchen ", "Bedroom" })
                {
                    entry.Text = text;
                    // A valid name leaves no error text, which gives the string "True ".
                    seen.Add(rule.IsValid + " " + rule.Error);
                }
                // With the stored Kitchen as context, KITCHEN passes, so a room does not count as
                // a duplicate of its own stored name.
                entry.BindingContext = db.GetRecord<RoomModel>(kitchen.Id);
                entry.Text = "KITCHEN";
                seen.Add(rule.IsValid + " " + rule.Error);
                return seen;
            });
            Assert.Equal(new[] { "False Invalid room name!", "False Room already exists!", "True ", "True " }, errors);
        }

        /// <summary>
        /// Writes a device and its points straight to the store, linked only by DeviceName equal to
        /// the host. The host is esp- plus the type name and the unique id is the host plus -id.
        /// For example, ESP_TouchBoard gives esp-ESP_TouchBoard. Each point's Pin is its index in
        /// points, starting at 0.
        /// </summary>
        static void Device(HubModel hub, int roomId, DeviceType type, params DevicePointType[] points)
        {
            var host = "esp-" + type;
            // Points are inserted before the device, since they refer to it only by host name.
            App.Database.InsertRecords(points.Select((p, pin) => new DevicePointModel { PointType = p, Pin = pin, IsActive = true, DeviceName = host }));
            App.Database.InsertRecord(new DeviceModel { UniqueId = host + "-id", HostName = host, DeviceType = type, HubModelId = hub.Id, RoomId = roomId });
        }

        /// <summary>Does the user's tap, then waits until a page of the type is shown, and checks it.</summary>
        static async Task<T> Open<T>(Action tap, Type type = null) where T : Page
        {
            // Without a type, the page type is T. A wider T such as Page can be paired with a
            // concrete type.
            type = type ?? typeof(T);
            await AppHost.OnMain(tap);
            await AppHost.WaitFor(() => Shown(type) != null);
            // The page is fetched again inside OnMain after the wait, then cast to T and checked.
            var page = (T)await AppHost.OnMain(() => Shown(type));
            AssertNamed(page);
            return page;
        }

        /// <summary>
        /// Walks from AppHost.Current up through its parents and returns the first element of the
        /// type, or null if none matches. This is how a tab's TabbedPage or the host of a detail
        /// page is found.
        /// </summary>
        static Page Shown(Type type)
        {
            for (Element e = AppHost.Current; e != null; e = e.Parent)
                if (type.IsInstanceOfType(e))
                    return (Page)e;
            return null;
        }

        /// <summary>The page's XAML loaded: every x:Name outside its templates is there.</summary>
        static void AssertNamed(Page page)
        {
            // Fails for a page whose full type name is not an x:Class in the embedded XAML.
            Assert.True(Xaml.TryGetValue(page.GetType().FullName, out var xaml), page.GetType().Name + " has no XAML");
            Assert.True(!(page is ContentPage c) || c.Content != null, page.GetType().Name + " has no content");
            // Elements under anything whose name ends in Template are skipped, since they exist
            // only per templated item. Every other x:Name must resolve through FindByName.
            foreach (var name in xaml.Descendants().Where(e => !e.Ancestors().Any(a => a.Name.LocalName.EndsWith("Template"))).Select(e => (string)e.Attribute(X + "Name")).Where(n => n != null))
                Assert.True(page.FindByName<object>(name) != null, page.GetType().Name + "." + name + " is missing");
        }

        /// <summary>Leaves the page as the user would: back, or closing the dialog.</summary>
        static async Task Close(Page page)
        {
            // Pops the modal if the page is on the modal stack, and otherwise pops navigation.
            await AppHost.OnMain(() => page.Navigation.ModalStack.Contains(page) ? page.Navigation.PopModalAsync() : page.Navigation.PopAsync());
            // The wait ends once the nearest page of this type is no longer this instance, so an
            // equal-typed page beneath does not block it.
            await AppHost.WaitFor(() => Shown(page.GetType()) != page);
        }

        /// <summary>The page's MQTT request is out: the busy overlay shows; the user cancels it.</summary>
        static async Task CancelBusy(Page page)
        {
            // The overlay is looked up once by x:Name, and then its IsVisible is polled.
            var busy = AppHost.Find<View>(page, "busyContainer");
            await AppHost.WaitFor(() => busy.IsVisible);
            // The Cancel button is searched for only inside the overlay.
            await AppHost.OnMain(() => Click(busy, "Cancel"));
        }

        static void Menu(string title)
        {
            // The master page is looked up from the current MainPage on each call, so this still
            // works after MainPage is replaced.
            var menu = AppHost.Find<MasterPage>(Application.Current.MainPage, "masterPage").MenuListView;
            // Setting SelectedItem is how a menu pick is made, and Single fails when the title is
            // missing or repeated.
            menu.SelectedItem = menu.ItemsSource.Cast<TorbelixMenuItem>().Single(i => i.Title == title);
        }

        /// <summary>
        /// Reports a tap on the row index with a null cell.
        /// </summary>
        static void Tap(ListView list, int row) => ((IListViewController)list).NotifyRowTapped(row, null);

        /// <summary>
        /// Activates the context action with this text on the templated cell at the row; Single
        /// fails if the text is missing or repeated.
        /// </summary>
        static void ContextAction(ListView list, int row, string text) =>
            ((IMenuItemController)list.TemplatedItems[row].ContextActions.Single(m => m.Text == text)).Activate();

        /// <summary>
        /// Clicks the first button under root whose Text equals text exactly.
        /// </summary>
        static void Click(Element root, string text) => Click(root, b => b.Text == text);

        /// <summary>
        /// First throws when no button under root matches.
        /// </summary>
        static void Click(Element root, Func<Button, bool> match) => Buttons(root).First(match).SendClicked();

        static IEnumerable<Button> Buttons(Element root) => AppHost.All(root).OfType<Button>();
    }
}
