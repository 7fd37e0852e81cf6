/*
 * Hosts the app's master-detail shell. Selecting an entry in the master page's menu replaces the
 * detail with a new navigation stack rooted at that entry's page type, then clears the selection
 * and hides the menu.
 */
using System;
using Xamarin.Forms;
using Torbelix.Automation.Client;
using System.Net.Http;
using Torbelix.Automation.Client.Views.Fonts;

using Torbelix.Automation.Mobile.Client.Models;

namespace Torbelix.Automation.Mobile.Client.Views
{
    public partial class MainPage : MasterDetailPage
    {
        public MainPage()
        {
            InitializeComponent();
            masterPage.MenuListView.ItemSelected += MenuListView_ItemSelected;
        }

        private void MenuListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as TorbelixMenuItem;
            if (item != null)
            {
                if (item.TargetPageType != null)
                {
                    try
                    {
                        // Any exception while creating the page is swallowed, so the current
                        // detail stays as it was, but the menu still closes.
                        Detail = new NavigationPage((Page)Activator.CreateInstance(item.TargetPageType));
                    }
                    catch (Exception)
                    {
                    }
                }
                // Resetting the selection lets the same entry be picked again later.
                masterPage.MenuListView.SelectedItem = null;
                IsPresented = false;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        void Instance_ConnectivityChanged(object sender, bool e)
        {

        }
    }
}
