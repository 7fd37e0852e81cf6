/*
 * Shows and controls the alert switch of one laser device over MQTT. When the page appears it
 * subscribes to device messages, asks for the device's state, shows a busy overlay and starts a
 * one-minute timeout that alerts and leaves the page if no reply arrives. Replies for this device
 * hide the overlay and update State, which is bound two-way to the alert switch. User changes to
 * the switch send an on/off command. The two volatile flags keep device updates and user changes
 * from triggering each other.
 */
using Torbelix.Automation.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Controls;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.Models;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Torbelix.Automation.Client.Views.DeviceUserControls
{
    public partial class LaserDeviceControl : ContentPage
    {
        /// <summary>
        /// Obtained in OnAppearing and kept after the page disappears, so it can be unsubscribed in
        /// OnDisappearing.
        /// </summary>
        private IMqttServiceBase _mqttService;

        /// <summary>
        /// True only while a device reply is writing State, so the switch handler can tell device
        /// updates from user input.
        /// </summary>
        private volatile bool _feedbackStates;
        /// <summary>
        /// Set by a user change so that the next matching device reply only hides the busy overlay
        /// and leaves State alone.
        /// </summary>
        private volatile bool _updateDelayRequired;

        /// <summary>
        /// Captured from BindingContext when the page appears; incoming messages are matched
        /// against its UniqueId.
        /// </summary>
        private DeviceModel _deviceModel;
        /// <summary>
        /// Generation counter for timeouts. Both a new refresh and leaving the page increment it,
        /// which invalidates older timers.
        /// </summary>
        private int _refreshCount;

        public LaserDeviceControl()
        {
            InitializeComponent();


            ToolbarItem RefreshToobarItem = null;

            // Each platform gets its own label and icon for the same refresh action.
            if (Device.OS == TargetPlatform.iOS)
            {
                RefreshToobarItem = new ToolbarItem(
                    "refresh",
                    null,
                    () =>
                    {
                        OnRefresh();
                    },
                    ToolbarItemOrder.Default,
                    0);
            }

            if (Device.OS == TargetPlatform.Android)
            {
                RefreshToobarItem = new ToolbarItem(
                    "refresh",
                    "refresh32",
                    () =>
                    {
                        OnRefresh();
                    },
                    ToolbarItemOrder.Default,
                    0);
            }

            if (Device.OS == TargetPlatform.Windows || Device.OS == TargetPlatform.WinPhone)
            {
                RefreshToobarItem = new ToolbarItem(
                    "Refresh",
                    "refresh32.png",
                    () =>
                    {
                        OnRefresh();
                    },
                    ToolbarItemOrder.Default,
                    0);
            }

            ToolbarItems.Add(RefreshToobarItem);
            
            // Assign here because binding through AXML + Designer is 
            // picky.   Changes to the Designer cause the App to crash.
            Laser_AlertSwitch.SetBinding(TorbelixToggleButton.StateProperty, new Binding("State", BindingMode.TwoWay, null, null, null, this));
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Without a DeviceModel context, nothing is subscribed and no request is sent.
            _deviceModel = BindingContext as DeviceModel;
            if (_deviceModel != null)
            {
                _mqttService = await CommFactory.GetMqttService(false);
                if (_mqttService == null)
                    return;
                // Subscribed on every appearance and removed in OnDisappearing, so a visible page
                // has exactly one handler attached.
                _mqttService.MessageRecieved += MqttService_MessageRecieved;
                OnRefresh();
            }
        }

        private void OnRefresh()
        {
            if (_mqttService != null)
            {
                var deviceInfo = BindingContext as DeviceModel;
                if (deviceInfo == null)
                    return;

                // The answer does not come back here; it arrives through
                // MqttService_MessageRecieved.
                _mqttService.SendRoomDevicesInfoRequest(new List<DeviceModel> { deviceInfo });

                ToggleBusy(true);
                // Only the latest refresh of the shown page checks for its timeout.
                var refresh = ++_refreshCount;
                // Example: this refresh captures 1; if the page disappears, _refreshCount becomes
                // 2, so the short-circuit returns false without calling CheckDeviceInfoTask and
                // the timer stops.
                Device.StartTimer(TimeSpan.FromMinutes(1), () => refresh == _refreshCount && CheckDeviceInfoTask());
            }
        }

        private bool CheckDeviceInfoTask()
        {
            // The timer callback is marshalled to the UI thread. A still-visible busyContainer
            // means no reply hid it, so it serves as the "no answer yet" test.
            Device.BeginInvokeOnMainThread(async () =>
            {
                //no response received
                if (busyContainer.IsVisible)
                {
                    ToggleBusy(false);

                    //Show error and navigate back to device list
                    await DisplayAlert("MIROVIO Smart Home", string.Format("No feedback from device!{0}Please check if device is connected properly and turned On.", Environment.NewLine), "Ok");
                    await Navigation.PopAsync();
                }
            });

            // Returning false makes the timer fire only once.
            return false;
        }

        /// <summary>
        /// Hiding the overlay here also disarms the timeout, because CheckDeviceInfoTask then finds
        /// busyContainer hidden and does nothing.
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
            // Messages about other device types are ignored, and so are other message types below.
            if (e == null || e.DeviceType != DeviceType.ESP_LaserDevice)
                return;

            //feedback
            if (e.MessageType == DeviceMessageType.DeviceAlert ||
                e.MessageType == DeviceMessageType.DeviceInfoReplied
                )
            {
                // Both accepted message types are only handled when they arrive as
                // EspDeviceAlertMessage.
                var espAlertMsg = e as EspDeviceAlertMessage;
                if (espAlertMsg == null)
                    return;

                // Client IDs are compared case-insensitively, so "ab12" matches "AB12".
                if (espAlertMsg.ClientId == null || _deviceModel == null || espAlertMsg.ClientId.ToUpperInvariant() != _deviceModel.UniqueId.ToUpperInvariant())
                    return;

                Device.BeginInvokeOnMainThread(() =>
                {
                    ToggleBusy(false);

                    // Exactly one reply after a user change is consumed here; later replies update
                    // State normally.
                    if (_updateDelayRequired)
                    {
                        //reset
                        _updateDelayRequired = false;
                        return;
                    }

                    //disable firing command event when update states get set
                    _feedbackStates = true;

                    //Alert switch
                    if (State != espAlertMsg.EnableAlerts)
                    {
                        // The two-way binding pushes this to Laser_AlertSwitch, and
                        // _feedbackStates being true stops the switch handler from sending it back
                        // as a command.
                        State = espAlertMsg.EnableAlerts;
                    }

                    //allow event firing
                    _feedbackStates = false;
                });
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
        /// Two-way, defaulting to false, with an empty change callback; it only links the page and
        /// Laser_AlertSwitch.
        /// </summary>
        public static readonly BindableProperty StateProperty =
            BindableProperty.Create<LaserDeviceControl, bool>(w => w.State, false, BindingMode.TwoWay, null,
                (bindable, oldvalue, newvalue) => { });

        public Boolean State
        {
            get { return (Boolean)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        /// <summary>
        /// Returns early for device-driven changes; otherwise it marks the next reply to be skipped
        /// and sends the new state.
        /// </summary>
        private void OnMasterSwitchStateChanged(object sender, Boolean state)
        {
            //State change due to device notification
            if (_feedbackStates)
                return;

            // Set for the user's change only, so the next matching device reply is consumed without
            // touching the switch (see the check in the message handler).
            _updateDelayRequired = true;

            //state change due to people interacting with controllsa
            if (_mqttService == null)
                return;

            //set command to device here
            var deviceInfo = BindingContext as DeviceModel;
            // Sends the command for the current BindingContext device with the switch's new state.
            _mqttService.SendLaserAlertOnOffCommand(deviceInfo, state);
        }
    }
}
