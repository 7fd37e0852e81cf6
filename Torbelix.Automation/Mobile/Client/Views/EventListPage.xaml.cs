using System;
using Xamarin.Forms;
using Torbelix.Automation.Client.Communication.Mqtt;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.Models;
using Torbelix.Automation.Mobile.Client.Communication.Mqtt;

namespace Torbelix.Automation.Mobile.Client.Views
{
	public partial class EventListPage : ContentPage
	{
		private IMqttServiceBase mqttService;
		/// <summary>
		/// Counts the list requests; a one-minute check applies only while no newer request has
		/// been sent and the page has not been left since its own.
		/// </summary>
		private int _refreshCount;

		public EventListPage()
		{
			InitializeComponent();

			ToolbarItem refreshItem = null;

			// Only Android gets a refresh toolbar item; other platforms refresh once, on
			// construction.
			if (Device.OS == TargetPlatform.Android)
			{
				refreshItem = new ToolbarItem("refresh", "refresh32", () => OnRefresh(), ToolbarItemOrder.Default);
			}

			if (refreshItem != null)
				ToolbarItems.Add(refreshItem);

			OnRefresh();
		}

		private async void OnRefresh()
		{
			mqttService = await CommFactory.GetMqttService(false);

			if (mqttService != null)
			{
				// Removing before adding keeps exactly one subscription, so repeated refreshes
				// never deliver the same event list twice.
				mqttService.MessageRecieved -= MqttService_MessageRecieved;
				mqttService.MessageRecieved += MqttService_MessageRecieved;
				mqttService.SendGetEventsRequest();

				ToggleBusy(true);
				// One-shot timeout: the callback returns false, so it fires once, a minute after
				// each refresh; a newer refresh or leaving the page makes it void.
				var refresh = ++_refreshCount;
				Device.StartTimer(TimeSpan.FromMinutes(1), () => refresh == _refreshCount && CheckDeviceInfoTask());
			}
		}

		/// <summary>
		/// Raises the appearing event.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// A list request still unanswered when the page was left gets its timeout again.
			if (busyContainer.IsVisible)
			{
				var refresh = ++_refreshCount;
				Device.StartTimer(TimeSpan.FromMinutes(1), () => refresh == _refreshCount && CheckDeviceInfoTask());
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// A pending timeout no longer applies once the page is left.
			_refreshCount++;
		}

		private bool CheckDeviceInfoTask()
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				// Only alerts if the overlay is still up; a reply or Cancel hides it first,
				// turning this tick into a no-op.
				if (busyContainer.IsVisible)
				{
					ToggleBusy(false);

					await DisplayAlert("Smart Home", string.Format("No event found..", Environment.NewLine), "Ok");
				}
			});

			return false;
		}

		private void OnCancelHubLookupClicked(object sender, EventArgs e)
		{
			ToggleBusy(false);
		}

		private void ToggleBusy(bool isbusy)
		{
			busyContainer.IsVisible = isbusy;
			busyIndicator.IsVisible = isbusy;
			busyIndicator.IsRunning = isbusy;
		}

		private void MqttService_MessageRecieved(object sender, DeviceMessageBase e)
		{
			if (e == null)
				return;

			// Every message from the service arrives here; anything other than an event list is
			// ignored.
			var eMsg = e as EventMessage;
			if (eMsg == null)
				return;

			var events = eMsg.Events;

			// The message can arrive off the UI thread, so the list and overlay are only touched
			// on the main thread.
			Device.BeginInvokeOnMainThread(() =>
				{
					LvEvents.ItemsSource = events;

					ToggleBusy(false);
				});
		}

		private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}

		private async void OnCreateNewEventClicked(object sender, EventArgs args)
		{
			await Navigation.PushAsync(new AddEditEventPage(null));
		}

		public async void OnDeleteEvent(object sender, EventArgs e)
		{
			var mi = ((MenuItem)sender);
			var eventModelInfo = mi.CommandParameter as EventModelInfo;

			if (eventModelInfo == null)
				return;

			if (mqttService != null)
			{
				mqttService.SendDeleteEvent(eventModelInfo);
				// The list is asked for again, so the deleted event leaves the screen.
				OnRefresh();
			}
		}

		public async void OnViewEvent(object sender, EventArgs e)
		{
			var mi = ((MenuItem)sender);
			var eventModelInfo = mi.CommandParameter as EventModelInfo;

			if (eventModelInfo == null)
				return;

			await Navigation.PushAsync(new ViewEventPage(eventModelInfo));
		}
	}
}
