namespace Torbelix.Automation.Mobile.Client.Views {
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Internals;
    using Torbelix.Automation.Client.Communication;
    using Torbelix.Automation.Client.Communication.Mqtt;
    using System;
    using XLabs.Forms.Controls;
    using Client = global::Torbelix.Automation.Client;

    
    public class DeviceDbSetupPage : global::Xamarin.Forms.ContentPage {
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private global::XLabs.Forms.Controls.ImageButton btnRefreshDatabase;
        
        public DeviceDbSetupPage() {
            this.InitializeComponent();
        }

        void App_CommModeChanged(object sender, Client.CommModeChangedArgs e)
        {
            Device.BeginInvokeOnMainThread(() => this.CheckForCloudMode());
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Client.App.CommModeChanged -= this.App_CommModeChanged;
            Client.App.CommModeChanged += this.App_CommModeChanged;
            this.CheckForCloudMode();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The app's event is static: a page left attached would be kept alive by it.
            Client.App.CommModeChanged -= this.App_CommModeChanged;
        }

        private void CheckForCloudMode()
        {
            if (Client.App.UseCloudComm)
            {
                this.IsEnabled = false;
                this.btnRefreshDatabase.IsEnabled = false;
            }
            else
            {
                this.IsEnabled = true;
                this.btnRefreshDatabase.IsEnabled = true;
            }
        }

        private async void OnRefreshDatabaseClicked(object sender, EventArgs args)
        {
            // Cloud mode is used. No need to send registration request.
            if (Client.App.UseCloudComm)
            {
                return;
            }

            // Currently not connected to wifi.
            if (!NetworkService.Instance.IsConnectToWifi)
            {
                Client.UserMessageHelper.ShowToast("Please connect to your local Wifi in order to scan devices!");
                return;
            }

            // Ask user what to do about saved data.
            var clean = await this.DisplayAlert("SLI Devices", string.Format("Do you want to delete existing devices and start with new devices?{0}Press YES to clean all and save new devices.{0}Press NO to just save new Devices information.", Environment.NewLine), "Yes", "No");
            if (clean)
            {
                Client.App.Database.CleanDevices();
            }

            // Send Device registration request to fetch server.
            var service = await CommFactory.GetMqttService();
            service.SendDeviceRegistrationRequest();
        }

        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(DeviceDbSetupPage));
            this.btnRefreshDatabase = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::XLabs.Forms.Controls.ImageButton>(this, "btnRefreshDatabase");
        }
    }
}
