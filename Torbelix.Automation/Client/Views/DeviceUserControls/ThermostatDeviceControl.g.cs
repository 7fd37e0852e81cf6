using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Torbelix.Automation.Mobile.Client.Controls;

namespace Torbelix.Automation.Client.Views.DeviceUserControls {
	public partial class ThermostatDeviceControl : ContentPage {
		
		TorbelixToggleButton Thermostat_MasterSwitch;
		
		Grid Thermostat_Panel;
		
		Grid control_Panel;

		FaButton BtnDecreaseTemp;

		FaButton BtnIncreseTemp;
		
		Grid txtDesiredTemp;
		
		Label Thermostat_SetTempText;
		
		TorbelixToggleButton Thermostat_SetTempSwitch;
		
		Label Thermostat_RoomTempText;
		
		Grid busyContainer;
		
		ActivityIndicator busyIndicator;
		
		Button btnCancelHubLookup;

		void InitializeComponent ()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(ThermostatDeviceControl));
			Thermostat_MasterSwitch = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Torbelix.Automation.Mobile.Client.Controls.TorbelixToggleButton> (this, "Thermostat_MasterSwitch");
			Thermostat_Panel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> (this, "Thermostat_Panel");
			control_Panel = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> (this, "control_Panel");
			BtnDecreaseTemp = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Torbelix.Automation.Mobile.Client.Controls.FaButton> (this, "BtnDecreaseTemp");
			BtnIncreseTemp = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Torbelix.Automation.Mobile.Client.Controls.FaButton> (this, "BtnIncreseTemp");
			txtDesiredTemp = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> (this, "txtDesiredTemp");
			Thermostat_SetTempText = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "Thermostat_SetTempText");
			Thermostat_SetTempSwitch = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Torbelix.Automation.Mobile.Client.Controls.TorbelixToggleButton> (this, "Thermostat_SetTempSwitch");
			Thermostat_RoomTempText = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label> (this, "Thermostat_RoomTempText");
			busyContainer = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid> (this, "busyContainer");
			busyIndicator = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ActivityIndicator> (this, "busyIndicator");
			btnCancelHubLookup = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Button> (this, "btnCancelHubLookup");
		}
	}
}
