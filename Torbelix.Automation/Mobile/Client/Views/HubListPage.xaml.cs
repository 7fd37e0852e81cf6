/*
 * Lists the hubs stored in App.Database and lets the user add, edit, delete or open one. Each time
 * the page appears, it clears App.SelecedHub, stops the alert service and reloads the list. Add
 * and edit open HubAddEditPage as a modal and await its PageClosedTask before reloading, so the
 * list reflects the save. Tapping a hub records it as App.SelecedHub and pushes a WelcomePage for
 * it.
 */
using System;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Torbelix.Automation.Mobile.Client.Models;
using Debug = System.Diagnostics.Debug;
using System.Threading.Tasks;
using Torbelix.Automation.Client;

namespace Torbelix.Automation.Mobile.Client.Views
{
	public partial class HubListPage : ContentPage
	{
		public HubListPage ()
		{
			InitializeComponent ();

			ToolbarItem tiAdd = null;

			// The add toolbar item is created only on Android; on other platforms this constructor
			// adds no toolbar item.
			if (Device.OS == TargetPlatform.Android)
			{
				tiAdd= new ToolbarItem("add", "add", () => {
					OnAddNewHub();
				});
			}


			if (tiAdd != null)
				ToolbarItems.Add(tiAdd);
		}

		/// <summary>
		/// This event should be fired on the Add New Hub button
		/// </summary>
		private void OnAddNewHub()
		{
			DisplayHubSetupPage ();
		}

		/// <summary>
		/// Fired on delete context menu in list
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">E.</param>
		public void OnDeleteHub(object sender, EventArgs e)
		{
			var menuItem = sender as MenuItem;

			// The context menu's CommandParameter must carry the row's HubModel; any other value
			// ends the handler without action.
			var hub = menuItem.CommandParameter as HubModel;

			if (hub == null) {
				return;
			}

			if (App.Database.DeleteRecord<HubModel> (hub)) {
				UserMessageHelper.ShowToast ("Hub entry removed !");

				// Reload Hubs
				LoadHubs ();

			} else {
				UserMessageHelper.ShowToast ("Hub could not be removed !");
			}
		}

		public void OnEditHub(object sender, EventArgs e)
		{
			var menuItem = sender as MenuItem;

			var hub = menuItem.CommandParameter as HubModel;

			if (hub == null) {
				return;
			}

			DisplayHubSetupPage (hub);

		}

		private void LoadHubs()
		{
			// Builds a fresh collection and replaces ItemsSource instead of changing the existing
			// list in place.
			var hubsCollection = new ObservableCollection<HubModel> ();
			var hubsData = App.Database.GetAllRecords<HubModel> ();

			foreach (var hub in hubsData) {
				hubsCollection.Add (hub);
			}
			lvHubs.ItemsSource = hubsCollection;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			App.SelecedHub = null;
			App.StopAlertService ();
			LoadHubs ();
		}

		void OnHubItemSelected(object sender, SelectedItemChangedEventArgs e) 
		{
		}

		async void OnHubItemTapped(object o, ItemTappedEventArgs e) 
		{
			var hubModel = e.Item as HubModel;

			App.SelecedHub = hubModel;

			// A hub is selected only here; OnAppearing clears the selection whenever this list
			// shows again.
			await Navigation.PushAsync (new WelcomePage (hubModel));
		}

		private async void DisplayHubSetupPage(HubModel hubToEdit = null)
		{
			HubAddEditPage hubPage = new HubAddEditPage (hubToEdit);

			// Display the modal hubsetuppage
			await Navigation.PushModalAsync (hubPage);

			// Wait for the page close event
			await hubPage.PageClosedTask;

			// Waits half a second after the modal reports closed, then rebuilds the list from the
			// database.
			await Task.Delay (500);
			// Update hub list
			LoadHubs ();
		}
	}
}
