namespace Torbelix.Automation.Mobile.Client.Views {
    using System;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Internals;
    using Torbelix.Automation.Client.Communication.Mqtt;
    using Torbelix.Automation.Mobile.Client.Communication.Mqtt;
    using Torbelix.Automation.Mobile.Client.Controls;
    using Torbelix.Automation.Mobile.Client.Models;
    using Torbelix.Automation.Pcl.Common.IR.STB;
    using Torbelix.Automation.Pcl.Common.IR.STB.Mappings;
    using Torbelix.Automation.Pcl.Common.Models;
    using XLabs.Forms.Controls;
    
    
    public class SetTopBoxController : global::Xamarin.Forms.ContentPage {
        
        private IMqttServiceBase _mqttService;

        private DevicePointModel devicePointModel;

        public SetTopBoxController() {
            this.InitializeComponent();
        }

        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(SetTopBoxController));
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            devicePointModel = this.BindingContext as DevicePointModel;
            
            if (devicePointModel.PointType == DevicePointType.IR_STB_TataSky)
            {
                Title = "TataSky Controller";
            }
            else if (devicePointModel.PointType == DevicePointType.IR_STB_DishTv)
            {
                Title = "DishTv Controller";
            }
            else if (devicePointModel.PointType == DevicePointType.IR_STB_Airtel)
            {
                Title = "AirtelTv Controller";
            }
            else if (devicePointModel.PointType == DevicePointType.IR_STB_VedioconDth)
            {
                Title = "Videocon D2H Controller";
            }

            this._mqttService = await CommFactory.GetMqttService();
        }

        private async void OnKeypadButtonClicked(object sender, EventArgs args)
        {
            Keypad _keypad = new Keypad();
            _keypad.BindingContext = this.devicePointModel;

            // Open Keypad
            await Navigation.PushModalAsync(_keypad);
            // wait for it to be closed
            await _keypad.PageClosedTask;
        }

        private void OnStbButtonClicked(object sender, EventArgs args)
        {
            STbIrButton btn = sender as STbIrButton;
            if (btn != null)
            {
                OnIRButton(btn.ButtonType);
            }
            else
            {
                STbIrImageButton imgbtn = sender as STbIrImageButton;
                if (imgbtn != null)
                {
                    OnIRButton(imgbtn.ButtonType);
                }
            }
        }

        private void OnIRButton(STbIrButtonType buttonType)
        {
            if (this.devicePointModel == null || _mqttService == null) return;

            if (this.devicePointModel.PointType == DevicePointType.IR_STB_TataSky)
            {
                uint[] code = TataSkyRawCodesMapping.GetCode(buttonType);
                if (code != null && code.Length > 0)
                {
                    _mqttService.SendIrCodeMessage(code, TataSkyRawCodesMapping.ProtocalType, this.devicePointModel.ParentDeviceUniqueId, TataSkyRawCodesMapping.BitLength);
                }
            }
            else if (this.devicePointModel.PointType == DevicePointType.IR_STB_Airtel)
            {
                uint[] code = AirtelCodesMapping.GetCode(buttonType);
                if (code != null && code.Length > 0)
                {
                    _mqttService.SendIrCodeMessage(code, AirtelCodesMapping.ProtocalType, this.devicePointModel.ParentDeviceUniqueId, AirtelCodesMapping.BitLength);
                }
            }
            else if (this.devicePointModel.PointType == DevicePointType.IR_STB_DishTv)
            {
                uint[] code = DishTvCodesMapping.GetCode(buttonType);
                if (code != null && code.Length > 0)
                {
                    _mqttService.SendIrCodeMessage(code, DishTvCodesMapping.ProtocalType, this.devicePointModel.ParentDeviceUniqueId, DishTvCodesMapping.BitLength);
                }
            }
        }
    }
}
