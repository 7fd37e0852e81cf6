/*
 * Builds the side menu for the master-detail shell and shows the current connection state. The
 * constructor fills the list with fixed entries whose page types the shell creates when one is
 * selected. Each appearance refreshes the status label from app-wide settings, and the expander
 * button toggles a panel with hub details.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Torbelix.Automation.Client;
using Torbelix.Automation.Client.Views.Fonts;
using Torbelix.Automation.Mobile.Client.Controls;
using Torbelix.Automation.Mobile.Client.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torbelix.Automation.Mobile.Client.Views
{
    public partial class MasterPage : ContentPage
    {
        /// <summary>
        /// Exposed so the hosting shell can subscribe to selection and reset SelectedItem.
        /// </summary>
        public ListView MenuListView { get { return Lvmenu; } }
        public MasterPage()
        {
            InitializeComponent();
            // Entries appear in the list in the order they are added here.
            var menuItems = new List<TorbelixMenuItem>();
            menuItems.Add(new TorbelixMenuItem ()
            {
                Title = "Dashboard",
                ImageName = "Home_52px.png",
                TargetPageType = typeof(Dashboard)
            });
            menuItems.Add(new TorbelixMenuItem()
            {
                Title = "Settings",
                ImageName = "Settings_48px.png",
                TargetPageType = typeof(SettingsTabPage)
            });
            menuItems.Add(new TorbelixMenuItem()
            {
                Title = "About",
                ImageName = "Info_52px.png",
                TargetPageType = typeof(AboutPage)
            });
            menuItems.Add(new TorbelixMenuItem()
            {
                Title = "Rooms Editor",
                ImageName = "Room_50.png",
                TargetPageType = typeof(RoomList)
            });
            menuItems.Add(new TorbelixMenuItem()
            {
                Title = "Events",
                ImageName = "event48.png",
                TargetPageType = typeof(EventListPage)
            });
            // Exit is handled like every other entry, by showing a new ExitPage.
            menuItems.Add(new TorbelixMenuItem()
            {
                Title = "Exit",
                ImageName = "stop_50.png",
                TargetPageType = typeof(ExitPage)
            });
            Lvmenu.ItemsSource = menuItems;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The status is recomputed on every appearance, so it reflects the connection when the
            // menu is opened. Any state other than Connected shows Unknown.
            if (Torbelix.Automation.Client.App.UseCloudComm)
            {
                btnExpender.IsVisible = false;
                this.lblConnectionStatus.Text = (Torbelix.Automation.Client.App.ConnectionStatus == Torbelix.Automation.Client.ConnectionStatus.Connected) ? string.Format("Connected over Cloud") : "Unknown";
            }
            else
            {
                // The hub expander is shown only in local mode. When no hub is selected, the hub
                // label keeps its previous text.
                btnExpender.IsVisible = true;
                this.lblConnectionStatus.Text = (Torbelix.Automation.Client.App.ConnectionStatus == Torbelix.Automation.Client.ConnectionStatus.Connected) ? string.Format("Connected over WiFi (Local)") : "Unknown";
                var hubInfo = Torbelix.Automation.Client.App.SelecedHub;
                if (hubInfo != null)
                {
                    lblHubIp.Text = string.Format("Hub: {0} | IP: {1}", hubInfo.HubName, hubInfo.HubIpAddress);
                }
            }
        }

        void OnExpenderClicked(object sender, EventArgs args)
        {
            // The arrow glyph flips on each toggle: up while the panel is hidden, down while it is
            // shown.
            if(pnlHubInfo.IsVisible) 
            {
                btnExpender.Text = FontAwesome.FAAngleUp;
                pnlHubInfo.IsVisible = false;
            }
            else
            {
                btnExpender.Text = FontAwesome.FAAngleDown;
                pnlHubInfo.IsVisible = true;
            }
        }
    }
}
