/*
 * Shows a gas leakage detector's alert switch and keeps it in step with the device over MQTT. Each
 * time the page appears, it subscribes to incoming device messages and requests the device's info,
 * showing a busy overlay. A matching alert or info reply hides the overlay and copies the device's
 * alert flag into State, which is two-way bound to the switch. If no reply hides the overlay
 * within a minute, the user is warned and the page is popped. Switch changes made by the user are
 * sent back as on/off commands, and two volatile flags keep device feedback and user commands from
 * undoing each other.
 */
using System;
using System.Collections.Generic;
using Torbelix.Automation.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Controls;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.Models;
using Xamarin.Forms;

namespace Torbelix.Automation.Client.Views.DeviceUserControls
{
    public partial class GasDetectorDeviceControl : ContentPage
    {
        private IMqttServiceBase _mqttService;
        /// <summary>
        /// True only while a device message is being copied into State, so
        /// OnMasterSwitchStateChanged ignores the switch change this causes instead of echoing it
        /// back as a command.
        /// </summary>
        private volatile bool _feedbackStates;
        /// <summary>
        /// Set by a user change of the switch; the next matching message then only hides the
        /// overlay and clears this flag, leaving State as the user set it.
        /// </summary>
        private volatile bool _updateDelayRequired;
        private DeviceModel _deviceModel;
        /// <summary>
        /// Tags each one-minute timeout with its refresh; a later refresh or leaving the page
        /// increments it, so earlier timers do nothing.
        /// </summary>
        private int _refreshCount;

        public GasDetectorDeviceControl()
        {
            InitializeComponent();

            // Each platform gets its own refresh item: iOS shows text only, and Android and
            // Windows name the icon file differently.
            ToolbarItem item = null;

            if (Device.OS == TargetPlatform.iOS)
                item = new ToolbarItem("refresh", 
                    null, 
                    () => OnRefresh(),
                    ToolbarItemOrder.Default,
                    0);

            if (Device.OS == TargetPlatform.Android)
                item = new ToolbarItem("refresh", 
                    "refresh32", 
                    () => OnRefresh(),
                    ToolbarItemOrder.Default,
                    0);

            if (Device.OS == TargetPlatform.WinPhone || Device.OS == TargetPlatform.Windows)
                item = new ToolbarItem("Refresh",
                    "refresh32.png",
                    () => OnRefresh(),
                    ToolbarItemOrder.Default,
                    0);

            ToolbarItems.Add(item);

            // The source is this page, so setting State from a device message also moves the
            // switch.
            Laser_AlertSwitch.SetBinding(TorbelixToggleButton.StateProperty,
                new Binding("State", BindingMode.TwoWay, null, null, null, this));
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Without a DeviceModel as BindingContext, the page neither subscribes nor requests
            // info.
            _deviceModel = BindingContext as DeviceModel;
            if (_deviceModel == null)
                return;

            _mqttService = await CommFactory.GetMqttService();
            if (_mqttService == null)
                return;

            // Subscribed on every appearance and removed in OnDisappearing, so only one handler is
            // attached at a time.
            _mqttService.MessageRecieved += MqttService_MessageRecieved;

            OnRefresh();        //  Automatically request for refresh info.
        }

        private void OnRefresh()
        {
            if (_mqttService == null)
                return;

            var deviceModel = BindingContext as DeviceModel;
            if (deviceModel == null)
                return;

            _mqttService.SendRoomDevicesInfoRequest(new List<DeviceModel> { deviceModel });
            ToggleBusy(true);
            // CheckDeviceInfoTask returns false, so this one-minute timer fires once and never
            // repeats; it checks only while this is still the latest refresh of the shown page.
            var refresh = ++_refreshCount;
            Device.StartTimer(TimeSpan.FromMinutes(1), () => refresh == _refreshCount && CheckDeviceInfoTask());
        }

        private bool CheckDeviceInfoTask()
        {
            // The busy check runs on the main thread. The overlay is still visible only if no
            // matching reply or cancel hid it within the minute.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (busyContainer.IsVisible)
                {
                    ToggleBusy(false);

                    await DisplayAlert("Veltano Living", string.Format("No feedback from device!{0}Please check if device is connected properly and turned On.", Environment.NewLine),
                        "Ok");

                    await Navigation.PopAsync();
                }
            });

            return false;
        }

        /// <summary>
        /// Hides the overlay only; the pending timer then finds it hidden and shows no alert.
        /// </summary>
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

            if (e.DeviceType != DeviceType.ESP_GasLeakageDetector)
                return;

            if (e.MessageType == DeviceMessageType.DeviceAlert ||
                e.MessageType == DeviceMessageType.DeviceInfoReplied)
            {
                var espAlertMsg = e as EspDeviceAlertMessage;
                if (espAlertMsg == null)
                    return;

                if (espAlertMsg.ClientId != null)
                {
                    if (_deviceModel != null)
                    {
                        // Ids are compared case-insensitively, so a ClientId of "ab12" matches a
                        // UniqueId of "AB12". Messages with a null ClientId, or arriving before
                        // _deviceModel is set, are dropped.
                        if (espAlertMsg.ClientId.ToUpperInvariant() != _deviceModel.UniqueId.ToUpperInvariant())
                            return;

                        // The handler may be raised off the UI thread, so bound properties and the
                        // overlay are changed on the main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ToggleBusy(false);

                            if (_updateDelayRequired)
                            {
                                _updateDelayRequired = false;
                                return;
                            }

                            _feedbackStates = true;

                            // Assigning only on a difference avoids a needless switch update.
                            if (State != espAlertMsg.EnableAlerts)
                                State = espAlertMsg.EnableAlerts;

                            _feedbackStates = false;
                        });
                    }
                }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // A pending timeout no longer applies once the page is left; OnAppearing's refresh
            // starts a new one.
            _refreshCount++;

            if (_mqttService != null)
            {
                _mqttService.MessageRecieved -= MqttService_MessageRecieved;
            }
        }

        /// <summary>
        /// The change callback does nothing; new values reach the switch only through the binding
        /// set in the constructor.
        /// </summary>
        public static readonly BindableProperty StateProperty =
            BindableProperty.Create<LaserDeviceControl, bool>(w => w.State,
                default(bool), BindingMode.OneWay, null,
                (bindable, oldvalue, newvalue) => { });

        public bool State
        {
            get { return (bool)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        private void OnMasterSwitchStateChanged(object sender, bool state)
        {
            if (_feedbackStates)
                return;

            // Set after the feedback check, so after the user's change the next matching alert
            // from the device is skipped instead of overwriting the switch.
            _updateDelayRequired = true;

            if (_mqttService == null)
                return;

            var deviceModel = BindingContext as DeviceModel;

            // Sends the new switch state for the device bound to this page.
            _mqttService.SendLaserAlertOnOffCommand(deviceModel, state);
        }
    }
}
