/*
 * Modal page that edits a stored hub, or creates one when constructed with no model, and writes it
 * to App.Database after checking the name, serial number and IP fields and whether the IP is
 * reachable. Callers await PageClosedTask, which is completed with true just before the modal is
 * popped, whatever the save outcome was. A null model is replaced with a fresh HubModel on first
 * appearance, and that marks the save as an insert rather than an update.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Torbelix.Automation.Mobile.Client.Models;
using XLabs.Forms.Controls;
using Torbelix.Automation.Client.Communication;
using Torbelix.Automation.Client;

namespace Torbelix.Automation.Mobile.Client.Views
{
	public partial class HubAddEditPage : ContentPage
	{
		private Torbelix.Automation.Mobile.Client.Models.HubModel Model;
		private bool _isNew;

		public HubAddEditPage(HubModel hubModel = null) {
			InitializeComponent();
			tcs = new TaskCompletionSource<bool>();

			Model = hubModel;
		}

		protected override void OnAppearing ()
		{
			base.OnAppearing ();

			// Model is set after the first appearance, so reappearing keeps the same new model and
			// _isNew stays true.
			if (Model == null) {
				Model = new HubModel ();
				_isNew = true;
			}

			AppSettingContainer.BindingContext = Model;
		}

		#region Page Navigation Task

		public Task<bool> PageClosedTask { 
			get {
				return tcs.Task;
			}
		}

		TaskCompletionSource<bool> tcs { get; set; }

		#endregion

		private async void OnSaveHubInfoClicked(object sender, EventArgs args)
		{
			// The hub is already saved and the page is closing: a further tap does nothing.
			if (tcs.Task.IsCompleted) {
				return;
			}

			// Validate Hub information
			if (string.IsNullOrWhiteSpace (txtHubName.Text)) {
				UserMessageHelper.ShowToast ("Invalid Hub name !");
				return;
			}
			if (string.IsNullOrWhiteSpace (txtHubId.Text)) {
				UserMessageHelper.ShowToast ("Invalid Hub Serial Number !");
				return;
			}
			var hubIp = txtHubIp.Text;
			if (string.IsNullOrWhiteSpace (hubIp)) {
				UserMessageHelper.ShowToast ("Invalid Hub IP !");
				return;
			}


			// Shows the busy overlay only for the reachability check, not during the database
			// write.
			SetBusy (true);

			// Check if hub is reachable
			var isReachable = await NetworkService.Instance.IsTorbelixHubReachable (hubIp);

			SetBusy (false);

			// If hub is not reachable let the user decide 
			if (!isReachable) {

				// Response was true - user wants to save the IP
				if (await DisplayAlert ("Hub Info", "Fabrikam Hub is not reachable on this IP. Do you want to still save this IP?", "Yes", "No")) {
					// Answering No skips the save, but the page still completes its task and
					// closes below.
					SaveHubIp ();
				}
			} else {
				SaveHubIp ();
			}


			// Completed before the pop so the caller's await resumes, and so the IsCompleted guard
			// above rejects repeated taps.
			tcs.SetResult (true);
			// Close the modal
			await Navigation.PopModalAsync ();
		}

		private void SaveHubIp()
		{
			// Model is only null before OnAppearing has run.
			if (Model != null) {
				if (_isNew) {
					App.Database.InsertRecord<HubModel>(Model);
				} else {
					App.Database.UpdateRecord<HubModel> (Model);
				}
				UserMessageHelper.ShowToast ("Hub Info saved.");
			}
		}

		void SetBusy (bool active)
		{
			busyContainer.IsVisible = active;
			busyIndicator.IsVisible = active;
			busyIndicator.IsRunning = active;
		}
	}
}
