namespace Torbelix.Automation.Mobile.Client.Views {
    using System;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Internals;
    using Torbelix.Automation.Mobile.Client.Controls;
    using Client = global::Torbelix.Automation.Client;
    
    
    public class CommunicationModeSettingsPage : global::Xamarin.Forms.ContentPage {
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private global::Xamarin.Forms.Switch switchCommType;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private global::Xamarin.Forms.Label lblCommType;
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private global::Torbelix.Automation.Mobile.Client.Controls.TorbelixToggleButton BtnToggleAlertService;
        
        public CommunicationModeSettingsPage() {
            this.InitializeComponent();

            Client.App.AlertServiceStatusChanged -= App_AlertServiceStatusChanged;
            Client.App.AlertServiceStatusChanged += App_AlertServiceStatusChanged;
            Client.App.CommModeChanged -= App_CommModeChanged;
            Client.App.CommModeChanged += App_CommModeChanged;
        }

        private void App_AlertServiceStatusChanged(object sender, EventArgs e)
        {
            this.BtnToggleAlertService.State = Client.App.IsAlertServiceRunning;
        }

        void App_CommModeChanged(object sender, Client.CommModeChangedArgs e)
        {
            bool isCloudMode = e.IsCloudMode;
            Device.BeginInvokeOnMainThread(() =>
                {
                    if (this.switchCommType.IsToggled != isCloudMode)
                    {
                        switchCommType.IsToggled = isCloudMode;
                    }
                });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.BtnToggleAlertService.State = Client.App.IsAlertServiceRunning;
            this.switchCommType.IsToggled = Client.App.UseCloudComm;
        }

        private void OnCommTypeSwitchToggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                this.lblCommType.Text = "Cloud";
                Client.App.UseCloudComm = true;
            }
            else
            {
                this.lblCommType.Text = "Local";
                Client.App.UseCloudComm = false;
            }
        }

        private void ToggleAlertService(object sender, bool e)
        {
            var alertServiceManager = DependencyService.Get<Torbelix.Automation.Client.IAlertServiceManager>();
            if (alertServiceManager != null)
            {
                if (e == true)
                {
                    alertServiceManager.StartAlertService();
                }
                else
                {
                    alertServiceManager.StopAlertService();
                }
            }
        }

        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(CommunicationModeSettingsPage));
            this.switchCommType = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Switch>(this, "switchCommType");
            this.lblCommType = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "lblCommType");
            this.BtnToggleAlertService = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Torbelix.Automation.Mobile.Client.Controls.TorbelixToggleButton>(this, "BtnToggleAlertService");
        }
    }
}
