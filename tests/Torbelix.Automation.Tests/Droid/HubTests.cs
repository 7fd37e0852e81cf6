using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ActivityManager = Android.App.ActivityManager;
using Context = Android.Content.Context;
using Torbelix.Automation.Client;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Mobile.Client.Views;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.Communication.Mqtt;
using Xamarin.Forms;
using Xunit;
using Platform = Xamarin.Forms.Platform.Android.Platform;

namespace Torbelix.Automation.Tests.Droid
{
    public class HubTests
    {
        const string Loopback = "127.0.0.1";      // the test broker listens here on 1883
        const string NoBroker = "127.0.0.2";      // this machine too, but nothing listens: connect is refused

        /// <summary>
        /// Matches a Button's or MenuItem's text among elements of type T; Single throws unless
        /// exactly one matches.
        /// </summary>
        static T ByText<T>(Element root, string text) where T : Element =>
            AppHost.All(root).OfType<T>().Single(e => (e as Button)?.Text == text || (e as MenuItem)?.Text == text);

        /// <summary>
        /// The toast log is copied under its lock, giving a snapshot that later toasts cannot
        /// change.
        /// </summary>
        static string[] Toasts() { lock (Android.Widget.Toast.Shown) return Android.Widget.Toast.Shown.ToArray(); }

        static HubModel[] Hubs() => App.Database.GetAllRecords<HubModel>().ToArray();

        /// <summary>
        /// A list with no ItemsSource yet is treated as empty.
        /// </summary>
        static HubModel[] Listed(HubListPage list) =>
            ((IEnumerable<object>)AppHost.Find<ListView>(list, "lvHubs").ItemsSource ?? new object[0]).Cast<HubModel>().ToArray();

        /// <summary>Opens the add page from the hub list's toolbar, as a tap on "add" would.</summary>
        static async Task<HubAddEditPage> OpenAdd(HubListPage list)
        {
            await AppHost.Activate(list.ToolbarItems.Single(t => t.Text == "add"));
            return await AppHost.WaitForPage<HubAddEditPage>();
        }

        /// <summary>
        /// All three entries are set on the main thread; a null ip leaves the IP entry empty, which
        /// the validation test relies on.
        /// </summary>
        static Task Fill(HubAddEditPage page, string name, string key, string ip) => AppHost.OnMain(() =>
        {
            AppHost.Find<Entry>(page, "txtHubName").Text = name;
            AppHost.Find<Entry>(page, "txtHubId").Text = key;
            AppHost.Find<Entry>(page, "txtHubIp").Text = ip;
        });

        static Task Save(HubAddEditPage page) => AppHost.Tap(ByText<Button>(page, "Save"));

        /// <summary>Adds a hub through the hub list's add page and waits for the list to show it.</summary>
        static async Task<HubListPage> AddHub(string name, string key, string ip)
        {
            var list = await AppHost.WaitForPage<HubListPage>();
            var page = await OpenAdd(list);
            await Fill(page, name, key, ip);
            await Save(page);
            // Waits until the add page has returned to the list and the new hub is listed.
            await AppHost.WaitFor(() => AppHost.Current == list && Listed(list).Any(h => h.HubName == name));
            return list;
        }

        /// <summary>The row's cell as the list makes it, and its context menu item activated.</summary>
        static Task ContextAction(HubListPage list, HubModel hub, string text) => AppHost.OnMain(() =>
        {
            var lv = AppHost.Find<ListView>(list, "lvHubs");
            var cell = (Cell)lv.ItemTemplate.CreateContent();
            cell.Parent = lv;
            cell.BindingContext = hub;
            ((IMenuItemController)cell.ContextActions.Single(m => m.Text == text)).Activate();
        });

        /// <summary>Taps the hub's row in the list, then the welcome page's button.</summary>
        static async Task<WelcomePage> Connect(HubListPage list, string name, string button)
        {
            // The row is found by hub name; a name that is not listed gives index -1, and
            // TemplatedItems then fails.
            await AppHost.OnMain(() =>
            {
                var lv = AppHost.Find<ListView>(list, "lvHubs");
                var index = Listed(list).ToList().FindIndex(h => h.HubName == name);
                ((IListViewController)lv).NotifyRowTapped(index, ((ITemplatedItemsView<Cell>)lv).TemplatedItems[index]);
            });
            var welcome = await AppHost.WaitForPage<WelcomePage>();
            // Tapping a row makes that hub App.SelecedHub before the welcome button is pressed.
            Assert.Equal(name, App.SelecedHub.HubName);
            await AppHost.Tap(ByText<Button>(welcome, button));
            return welcome;
        }

        /// <summary>
        /// Checks each validation toast, then saves a reachable hub with no alert, then an
        /// unreachable one under both answers to the confirmation alert.
        /// </summary>
        [Fact]
        public async Task AddHub_ValidatesSavesReachableAndAsksForUnreachable()
        {
            await AppHost.ResetAsync();
            var list = await AppHost.WaitForPage<HubListPage>();
            var asked = 0;
            // Every alert is counted and answered with null; a valid, reachable hub must raise
            // none.
            Platform.AnswerAlert = a => { asked++; return null; };
            var page = await OpenAdd(list);

            // Each case breaks exactly one field: an empty name, a whitespace-only key, or no IP.
            foreach (var (name, key, ip, toast) in new[] { ("", "K1", Loopback, "Invalid Hub name !"), ("Home", " ", Loopback, "Invalid Hub Serial Number !"), ("Home", "K1", null, "Invalid Hub IP !") })
            {
                await Fill(page, name, key, ip);
                await Save(page);
                await AppHost.WaitForToast(toast);
            }
            Assert.Same(page, AppHost.Current);
            Assert.Empty(await AppHost.OnMain(Hubs));

            await Fill(page, "Home", "K1", Loopback);
            await Save(page);
            await AppHost.WaitForToast("Hub Info saved.");
            await AppHost.WaitFor(() => AppHost.Current == list && Listed(list).Length == 1);
            Assert.Equal(("Home", "K1", Loopback), Listed(list).Select(h => (h.HubName, h.HubKey, h.HubIpAddress)).Single());
            Assert.Equal(0, asked);

            // Unreachable: the user is asked; No saves nothing, Yes saves it.
            foreach (var yes in new[] { false, true })
            {
                lock (Android.Widget.Toast.Shown) Android.Widget.Toast.Shown.Clear();
                asked = 0;
                // Only an alert titled "Hub Info" is answered, and with Yes only on the second
                // pass; the names become "AwayFalse" and "AwayTrue", and the stored count goes
                // from 1 to 2.
                Platform.AnswerAlert = a => { asked++; return a.Title == "Hub Info" && yes; };
                page = await OpenAdd(list);
                await Fill(page, "Away" + yes, "K2", NoBroker);
                await Save(page);
                await AppHost.WaitFor(() => AppHost.Current == list);
                Assert.Equal(1, asked);
                Assert.Equal(yes, Toasts().Contains("Hub Info saved."));
                Assert.Equal(yes ? 2 : 1, (await AppHost.OnMain(Hubs)).Length);
            }
            await AppHost.WaitFor(() => Listed(list).Any(h => h.HubName == "AwayTrue" && h.HubIpAddress == NoBroker));
        }

        [Fact]
        public async Task EditAndDeleteHub_FromTheContextMenu()
        {
            await AppHost.ResetAsync();
            var list = await AddHub("Home", "K1", Loopback);
            var hub = Listed(list).Single();

            await ContextAction(list, hub, "Edit");
            var page = await AppHost.WaitForPage<HubAddEditPage>();
            Assert.Equal(new[] { "Home", "K1", Loopback }, await AppHost.OnMain(() => new[] { "txtHubName", "txtHubId", "txtHubIp" }.Select(n => AppHost.Find<Entry>(page, n).Text).ToArray()));
            await Fill(page, "Cottage", "K9", Loopback);
            await Save(page);
            await AppHost.WaitFor(() => AppHost.Current == list && Listed(list).Any(h => h.HubName == "Cottage"));
            var saved = await AppHost.OnMain(Hubs);
            // The edited hub keeps its Id, so the edit updates the existing record rather than
            // inserting a new one.
            Assert.Equal((hub.Id, "Cottage", "K9"), saved.Select(h => (h.Id, h.HubName, h.HubKey)).Single());

            await ContextAction(list, Listed(list).Single(), "Delete");
            await AppHost.WaitForToast("Hub entry removed !");
            await AppHost.WaitFor(() => Listed(list).Length == 0);
            Assert.Empty(await AppHost.OnMain(Hubs));
        }

        [Fact]
        public async Task ConnectOverWifi_ReachableOpensMainPage_UnreachableToasts()
        {
            await AppHost.ResetAsync();
            // "Away" points at the address with no broker, so connecting to it over Wi-Fi toasts
            // and stays on the welcome page.
            await AddHub("Away", "K2", NoBroker);
            var list = await AddHub("Home", "K1", Loopback);

            var welcome = await Connect(list, "Away", "Connect over WiFi");
            await AppHost.WaitForToast("Hub not found!");
            Assert.Same(welcome, AppHost.Current);

            await AppHost.OnMain(() => welcome.Navigation.PopAsync());
            await AppHost.WaitFor(() => AppHost.Current == list);
            await Connect(list, "Home", "Connect over WiFi");
            await AppHost.WaitFor(() => Application.Current.MainPage is MainPage);
            Assert.Equal(ConnectionStatus.Connected, App.ConnectionStatus);
            // A Wi-Fi connection leaves cloud communication off.
            Assert.False(App.UseCloudComm);
        }

        [Fact]
        public async Task ConnectOverCloud_NoKeyToasts_HubInfoReplyOpensMainPage()
        {
            await AppHost.ResetAsync();
            var list = await AddHub("Home", "K1", Loopback);
            // A hub with no key is inserted straight into the database, and a new HubListPage is
            // set as the main page so its list shows both hubs.
            await AppHost.OnMain(() => App.Database.InsertRecord(new HubModel { HubName = "NoKey", HubIpAddress = Loopback }));
            await AppHost.OnMain(() => Application.Current.MainPage = new NavigationPage(list = new HubListPage()));
            await AppHost.WaitFor(() => AppHost.Current == list && Listed(list).Length == 2);

            var welcome = await Connect(list, "NoKey", "Connect over Cloud");
            await AppHost.WaitForToast("Hub not found!");
            Assert.Same(welcome, AppHost.Current);

            await AppHost.OnMain(() => welcome.Navigation.PopAsync());
            await AppHost.WaitFor(() => AppHost.Current == list);
            welcome = await Connect(list, "Home", "Connect over Cloud");
            // Connecting "Home" over the cloud publishes a HubInfoRequest on the request topic for
            // its key K1.
            var request = AppHost.NextOn(MqttTopicType.ClientToHub_HubInfoRequest.ToMqttTopic("K1"));
            Assert.Equal(DeviceMessageType.HubInfoRequest, request?.MessageType);
            Assert.True(App.UseCloudComm);
            // No answer yet: the overlay goes after its wait, and a late reply still opens the main page.
            await AppHost.WaitFor(() => !AppHost.Find<Grid>(welcome, "busyContainer").IsVisible);
            var reply = new EspDeviceMessage { MessageType = DeviceMessageType.HubInfoReply };
            await AppHost.Publish(MqttTopicType.HubToClient_HubInfoReply.ToMqttTopic("K1"), reply);
            await AppHost.WaitFor(() => Application.Current.MainPage is MainPage);
            Assert.Equal(ConnectionStatus.Connected, App.ConnectionStatus);
            // A later reply (another phone connecting) leaves the user where they are.
            var main = Application.Current.MainPage;
            await AppHost.Publish(MqttTopicType.HubToClient_HubInfoReply.ToMqttTopic("K1"), reply);
            // The one-second pause gives any navigation caused by the repeated reply time to
            // happen before the page is compared.
            await Task.Delay(1000);
            Assert.Same(main, Application.Current.MainPage);
            // The menu's panel says cloud and hides the hub expander.
            var master = (MasterPage)((MainPage)Application.Current.MainPage).Master;
            Assert.Equal("Connected over Cloud", AppHost.Find<Label>(master, "lblConnectionStatus").Text);
            Assert.False(AppHost.Find<Button>(master, "btnExpender").IsVisible);

            // A cloud try left unanswered, then Wi-Fi: a late reply to that try leaves the user on About.
            await AppHost.OpenMenu("Exit");
            // Exit leads back to the hub list, and this cloud attempt is left unanswered before
            // the Wi-Fi button is pressed.
            welcome = await Connect(await AppHost.WaitForPage<HubListPage>(), "Home", "Connect over Cloud");
            await AppHost.WaitFor(() => !AppHost.Find<Grid>(welcome, "busyContainer").IsVisible);
            await AppHost.Tap(ByText<Button>(welcome, "Connect over WiFi"));
            await AppHost.WaitFor(() => Application.Current.MainPage is MainPage);
            main = Application.Current.MainPage;
            await AppHost.OpenMenu("About");
            await AppHost.WaitForPage<AboutPage>();
            await AppHost.Publish(MqttTopicType.HubToClient_HubInfoReply.ToMqttTopic("K1"), reply);
            await Task.Delay(1000);
            Assert.Same(main, Application.Current.MainPage);
            Assert.IsType<AboutPage>(AppHost.Current);
            // The Wi-Fi connection that came after the unanswered cloud attempt leaves cloud
            // communication off.
            Assert.False(App.UseCloudComm);
        }

        [Fact]
        public async Task MainMenu_OpensEachPage_ShowsHubPanel_AndExitReturnsToHubList()
        {
            await AppHost.ResetAsync();
            var list = await AddHub("Home", "K1", Loopback);
            await Connect(list, "Home", "Connect over WiFi");
            await AppHost.WaitFor(() => Application.Current.MainPage is MainPage);
            var main = (MainPage)Application.Current.MainPage;
            var master = (MasterPage)main.Master;

            Assert.Equal("Connected over WiFi (Local)", AppHost.Find<Label>(master, "lblConnectionStatus").Text);
            Assert.Equal("Hub: Home | IP: " + Loopback, AppHost.Find<Label>(master, "lblHubIp").Text);
            var panel = AppHost.Find<StackLayout>(master, "pnlHubInfo");
            var expander = AppHost.Find<Button>(master, "btnExpender");
            Assert.True(expander.IsVisible);
            Assert.False(panel.IsVisible);
            await AppHost.Tap(expander);
            Assert.True(panel.IsVisible);
            await AppHost.Tap(expander);
            Assert.False(panel.IsVisible);

            // The menu has six items; each of the first five must open its TargetPageType in the
            // detail page and then clear the selection, while Exit is tested separately.
            var items = ((IEnumerable<TorbelixMenuItem>)master.MenuListView.ItemsSource).ToList();
            Assert.Equal(new[] { "Dashboard", "Settings", "About", "Rooms Editor", "Events", "Exit" }, items.Select(i => i.Title));
            foreach (var item in items.Take(5))
            {
                await AppHost.OnMain(() => master.MenuListView.SelectedItem = item);
                await AppHost.WaitFor(() => ((NavigationPage)main.Detail).CurrentPage.GetType() == item.TargetPageType);
                Assert.Null(master.MenuListView.SelectedItem);
            }

            // Exit, with the alert service running: back to the hub list, which stops it.
            await AppHost.OnMain(() => DependencyService.Get<IAlertServiceManager>().StartAlertService());
            var services = (ActivityManager)Android.App.Application.Context.GetSystemService(Context.ActivityService);
            System.Func<bool> alertRunning = () => services.GetRunningServices(int.MaxValue).Any(s => s.Service.ClassName.EndsWith("AlertService"));
            Assert.True(alertRunning());
            await AppHost.OnMain(() => master.MenuListView.SelectedItem = items.Last());
            await AppHost.WaitForPage<HubListPage>();
            // Exit clears the selected hub, resets the connection status and stops the alert
            // service.
            Assert.Null(App.SelecedHub);
            Assert.Equal(ConnectionStatus.Unknown, App.ConnectionStatus);
            Assert.False(alertRunning());
        }
    }
}
