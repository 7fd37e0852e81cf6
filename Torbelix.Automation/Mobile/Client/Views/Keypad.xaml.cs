/*
 * Runs a modal set-top-box keypad page. When the page appears it fetches an MQTT service. Each
 * button press finds the raw IR codes for that button in the mapping that matches the bound
 * point's type, then sends them with that mapping's protocol and bit length to the point's parent
 * device. Callers can await PageClosedTask, which completes when the page disappears.
 */
using Torbelix.Automation.Mobile.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Controls;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.IR.STB;
using Torbelix.Automation.Pcl.Common.IR.STB.Mappings;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torbelix.Automation.Mobile.Client.Views
{
    public partial class Keypad : ContentPage
    {
		/// <summary>
		/// Null until OnAppearing's await finishes, so presses before then send nothing.
		/// </summary>
		private IMqttServiceBase _mqttService;

		public Keypad()
        {
            InitializeComponent();
			// Created up front so PageClosedTask can be awaited before the page is shown.
			tcs = new TaskCompletionSource<bool>();
		}
		public Task<bool> PageClosedTask => tcs.Task;
		TaskCompletionSource<bool> tcs { get; set; }

		protected override async void OnAppearing()
        {
            base.OnAppearing();
			_mqttService = await Torbelix.Automation.Client.Communication.Mqtt.CommFactory.GetMqttService(false);
		}

		/// <summary>
		/// However the keypad is closed, PageClosedTask completes, so the caller's await ends.
		/// </summary>
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// TrySetResult rather than SetResult, because the page can disappear more than once
			// and a second SetResult would throw.
			tcs.TrySetResult(true);
		}

		void OnOkClicked(object sender, EventArgs args)
		{
			Navigation.PopModalAsync();
		}

		void OnStbButtonClicked(object sender, EventArgs args)
		{
			// Both button classes carry a ButtonType; any other sender is ignored.
			var stbButton = sender as STbIrButton;
			if (stbButton != null)
			{
				OnIRButton(stbButton.ButtonType);
				return;
			}
			var stbImageButton = sender as STbIrImageButton;
			if (stbImageButton != null)
			{
				OnIRButton(stbImageButton.ButtonType);
			}		
		}

		private void OnIRButton(STbIrButtonType buttonType)
		{
			var devicePoint = BindingContext as DevicePointModel;
			if (devicePoint == null || _mqttService == null)
			{
				return;
			}
			// Only these three point types send anything, and a missing or empty code array sends
			// nothing.
			if (devicePoint.PointType == Pcl.Common.Models.DevicePointType.IR_STB_TataSky)
			{
				uint[] rawCodes = TataSkyRawCodesMapping.GetCode(buttonType);
				if (rawCodes != null && rawCodes.Length > 0)
				{
					_mqttService.SendIrCodeMessage(rawCodes, TataSkyRawCodesMapping.ProtocalType, devicePoint.ParentDeviceUniqueId, TataSkyRawCodesMapping.BitLength);
				}
			}
			else if (devicePoint.PointType == Pcl.Common.Models.DevicePointType.IR_STB_Airtel)
			{
				uint[] rawCodes = AirtelCodesMapping.GetCode(buttonType);
				if (rawCodes != null && rawCodes.Length > 0)
				{
					_mqttService.SendIrCodeMessage(rawCodes, AirtelCodesMapping.ProtocalType, devicePoint.ParentDeviceUniqueId, AirtelCodesMapping.BitLength);
				}
			}
			else if (devicePoint.PointType == Pcl.Common.Models.DevicePointType.IR_STB_DishTv)
			{
				uint[] rawCodes = DishTvCodesMapping.GetCode(buttonType);
				if (rawCodes != null && rawCodes.Length > 0)
				{
					_mqttService.SendIrCodeMessage(rawCodes, DishTvCodesMapping.ProtocalType, devicePoint.ParentDeviceUniqueId, DishTvCodesMapping.BitLength);
				}
			}
		}

	}
}
