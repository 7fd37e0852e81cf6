/*
 * Lets the user choose how to reach the hub before the main screen opens, either over the local
 * Wi-Fi network or through the cloud MQTT service. The Wi-Fi path probes the hub's IP address and,
 * on success, replaces the application's main page directly. The cloud path only sends a hub info
 * request, and OnMqttServiceMessageRecieved replaces the main page when a HubInfoReply arrives.
 * Both paths set App.UseCloudComm and show a busy overlay while waiting. cloudMqttService connects
 * the two paths so that a Wi-Fi success can detach a cloud reply handler that is still attached.
 */
using System;

using Xamarin.Forms;
using Torbelix.Automation.Mobile.Client.Models;
using System.Threading.Tasks;
using Torbelix.Automation.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Communication.Mqtt;
using Torbelix.Automation.Client.Communication;
using Torbelix.Automation.Mobile.Client.Communication;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Client;

namespace Torbelix.Automation.Mobile.Client.Views
{
	public partial class WelcomePage : ContentPage
	{
		
		public HubModel HubModel { get; private set; }

		/// <summary>The service of the last cloud try, whose reply handler may still be attached.</summary>
		private IMqttServiceBase cloudMqttService;
		
		/// <summary>
		/// hubModel may be null, in which case both connect handlers only show the "Hub not found"
		/// toast.
		/// </summary>
		public WelcomePage(HubModel hubModel = null)
		{
			this.InitializeComponent();
			this.HubModel = hubModel;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}

		private async void OnConnectOverWifiClicked(object sender, EventArgs args)
		{
			try
			{
				// This check runs before the overlay is shown, so returning here needs no cleanup.
				if (!NetworkService.Instance.IsConnectToWifi)
				{
					UserMessageHelper.ShowToast("Your phone is not connected to Wifi network. Please connect to your local Wifi network to control your devices ? ");
					return;
				}

				busyContainer.IsVisible = true;
				busyIndicator.IsVisible = true;
				busyIndicator.IsRunning = true;
				// The flag stays false even when the probe below fails, until the cloud path sets
				// it.
				App.UseCloudComm = false;

				HubModel hubModel = this.HubModel;
				// The Wi-Fi path needs a non-blank HubIpAddress; a missing model or address gives
				// the same toast as an unreachable hub.
				if (hubModel != null && !string.IsNullOrWhiteSpace(hubModel.HubIpAddress))
				{
					var isConnected = await NetworkService.Instance.IsTorbelixHubReachable(hubModel.HubIpAddress);
					if (isConnected)
					{
						// Connected over Wi-Fi: a late reply to an earlier cloud try is no longer
						// awaited.
						if (cloudMqttService != null)
						{
							cloudMqttService.MessageRecieved -= OnMqttServiceMessageRecieved;
						}
						await Task.Delay(1000);
						// ConnectionStatus is set inside the same main-thread action that builds
						// MainPage, so it is already Connected when the new page is constructed;
						// replacing MainPage discards this page.
						Device.BeginInvokeOnMainThread(() => { App.ConnectionStatus = ConnectionStatus.Connected; Application.Current.MainPage = new MainPage(); });
					}
					else
					{
						UserMessageHelper.ShowToast("Hub not found!  Please make sure your Hub is online and setup in your App.");
					}
				}
				else
				{
					UserMessageHelper.ShowToast("Hub not found!  Please make sure your Hub is online and setup in your App.");
				}

				busyContainer.IsVisible = false;
				busyIndicator.IsVisible = false;
				busyIndicator.IsRunning = false;
			}
			catch (Exception)
			{
				// An exception skips the lines that hide the busy indicator above, so it is hidden
				// here too.
				UserMessageHelper.ShowToast("Hub not found!  Please make sure your Hub is online and setup in your App.");
				busyContainer.IsVisible = false;
				busyIndicator.IsVisible = false;
				busyIndicator.IsRunning = false;
			}
		}

		/// <summary>
		/// Only an EspDeviceMessage of type HubInfoReply counts, and any other message leaves the
		/// handler attached. Since it may run on the MQTT service's thread, page changes are
		/// marshalled to the main thread. It detaches through sender, which is the service that
		/// raised the event.
		/// </summary>
		private void OnMqttServiceMessageRecieved(object sender, DeviceMessageBase e)
		{
			if (e is EspDeviceMessage && e.MessageType == Pcl.Common.Communication.Messages.DeviceMessageType.HubInfoReply)
			{
				Device.BeginInvokeOnMainThread(() => { App.ConnectionStatus = ConnectionStatus.Connected; Application.Current.MainPage = new MainPage(); });
				IMqttServiceBase mqttService = sender as IMqttServiceBase;
				if (mqttService != null)
				{
					mqttService.MessageRecieved -= OnMqttServiceMessageRecieved;
				}
			}
		}

		private async void OnConnectOverCloudClicked(object sender, EventArgs args)
		{
			try
			{	
				// Any active network is accepted here, not only Wi-Fi.
				if (!NetworkService.Instance.IsConnected)
				{
					UserMessageHelper.ShowToast("Your phone is not connected to any network.  Please connect to an active internet to control your devices.");
					busyContainer.IsVisible = false;
					busyIndicator.IsVisible = false;
					busyIndicator.IsRunning = false;
					return;
				}

				HubModel hubModel = this.HubModel;
				// The cloud path needs HubKey instead of HubIpAddress, and returns before
				// UseCloudComm or the overlay is changed.
				if (hubModel == null || string.IsNullOrWhiteSpace(hubModel.HubKey))
				{
					UserMessageHelper.ShowToast("Hub not found!  Please make sure your Hub is online and setup in your App.");
					return;
				}

				App.UseCloudComm = true;
				busyContainer.IsVisible = true;
				busyIndicator.IsVisible = true;
				busyIndicator.IsRunning = true;

				try
				{
					// A failure to get the service or send the request is caught just below, so
					// the overlay is still hidden after the delay.
					var service = await CommFactory.GetMqttService(false);
					cloudMqttService = service;
					// The handler detaches itself once the first reply has opened the main screen;
					// removing it first keeps one subscription when the user retries.
					service.MessageRecieved -= OnMqttServiceMessageRecieved;
					service.MessageRecieved += OnMqttServiceMessageRecieved;
					service.SendHubInfoRequest();
				}
				catch (Exception)
				{
					UserMessageHelper.ShowToast("Hub not found!  Please make sure your Hub is online and setup in your App.");
				}

				// The overlay is hidden after this delay, so the user can retry; a late reply
				// still opens the main screen.
				await Task.Delay(2000);
				busyContainer.IsVisible = false;
				busyIndicator.IsVisible = false;
				busyIndicator.IsRunning = false;
			}
			catch (Exception) { }
		}
	}
}
