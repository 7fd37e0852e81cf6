/*
 * Shows one thermostat's power state, set temperature and room temperature, and keeps them in step
 * with the device through an MQTT service. When the page appears it takes the DeviceModel from the
 * binding context, subscribes to incoming messages and sends an info request. A busy overlay stays
 * up until a matching reply arrives, Cancel is pressed, or a one-minute timer gives up and pops
 * the page. Replies are written into the bindable properties on the main thread. User actions send
 * commands through SendThermostatCommand. Leaving the page unsubscribes and voids any pending
 * timer.
 */
using System;
using System.Collections.Generic;
using Torbelix.Automation.Mobile.Client.Controls;
using Xamarin.Forms;
using Torbelix.Automation.Mobile.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Client.Communication.Mqtt;

namespace Torbelix.Automation.Client.Views.DeviceUserControls
{
    public partial class ThermostatDeviceControl : ContentPage
    {
        private IMqttServiceBase _mqttService;
        /// <summary>
        /// True only while a reply is being applied; OnMasterSwitchStateChanged returns early then,
        /// so pushing device state into State does not send a command back.
        /// </summary>
        private volatile bool _feedbackStates;
        /// <summary>
        /// Set by user actions. The next matching reply clears it and is dropped without touching
        /// any property, so that reply cannot overwrite what the user just changed.
        /// </summary>
        private volatile bool _updateDelayRequired;
        private DeviceModel _deviceModel;
        /// <summary>
        /// Generation counter: each refresh captures the incremented value, and a timer only runs
        /// its check if no later refresh or disappearance has bumped it.
        /// </summary>
        private int _refreshCount;

        public static readonly BindableProperty RoomTemperatureProperty = BindableProperty.Create<ThermostatDeviceControl, int>(w => w.RoomTemperature, 20, BindingMode.OneWay,
            propertyChanged: (bindable, oldvalue, newvalue) => { });

        /// <summary>
        /// The callback is typed on int, so the equality test compares values; listeners get the
        /// current SetTemperature as a double.
        /// </summary>
        public static readonly BindableProperty SetTemperatureProperty = BindableProperty.Create<ThermostatDeviceControl, int>(w => w.SetTemperature, 25, BindingMode.OneWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                var control = bindable as ThermostatDeviceControl;
                if (control == null) return;
                if (oldvalue == newvalue) return;

                control.RaiseSetTemperatureChanged();
            });


        public static readonly BindableProperty StateProperty = BindableProperty.Create<ThermostatDeviceControl, bool>(w => w.State, false,
            BindingMode.OneWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                var thermostat = bindable as ThermostatDeviceControl;
                if (thermostat == null) return;
                if (oldvalue != newvalue)
                {
                    // Enabling and dimming are posted to the main thread, where opacity 0.2 marks
                    // the panel as off, while RaiseStateChanged below runs at once on the calling
                    // thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        thermostat.Thermostat_Panel.IsEnabled = newvalue;
                        thermostat.BtnDecreaseTemp.IsEnabled = newvalue;
                        thermostat.BtnIncreseTemp.IsEnabled = newvalue;
                        thermostat.Thermostat_Panel.Opacity = newvalue ? 1 : 0.2;
                        thermostat.Thermostat_SetTempSwitch.IsEnabled = newvalue;

                    });
                    thermostat.RaiseStateChanged(newvalue);
                }
            });

        public event EventHandler<bool> StateChanged;
        public event EventHandler<double> SetTemperatureChanged;

        public ThermostatDeviceControl()
            : base()

        {

            // Must run first: it fills the named fields that every following line uses.
            InitializeComponent();

            // Each platform gets the same refresh action, differing only in text and icon.
            ToolbarItem toolbarItem = null;
            if (Device.OS == TargetPlatform.iOS)
                toolbarItem = new ToolbarItem("refresh", null, () => OnRefresh(), order: ToolbarItemOrder.Primary);
            if (Device.OS == TargetPlatform.WinPhone)
                toolbarItem = new ToolbarItem("refresh", "refresh32", () => OnRefresh(), order: ToolbarItemOrder.Primary);
            if (Device.OS == TargetPlatform.Android || Device.OS == TargetPlatform.Other)
                toolbarItem = new ToolbarItem("Refresh", "refresh32.png", () => OnRefresh(), order: ToolbarItemOrder.Primary);

            ToolbarItems.Add(toolbarItem);

            // This is required to allow control features before device feedback i.e on opening
            Thermostat_Panel.IsEnabled = false;
            BtnDecreaseTemp.IsEnabled = false;
            BtnIncreseTemp.IsEnabled = false;
            Thermostat_Panel.Opacity = 0.2;
            // This equals the property's default of 25.
            SetTemperature = 25;

            // The page itself is the binding source, so these follow the bindable properties while
            // BindingContext holds the DeviceModel.
            Thermostat_SetTempText.SetBinding(Label.TextProperty, new Binding("SetTemperature", BindingMode.TwoWay, source: this));
            Thermostat_MasterSwitch.SetBinding(TorbelixToggleButton.StateProperty, new Binding("State", source: this));

            Thermostat_RoomTempText.SetBinding(Label.TextProperty, new Binding("RoomTemperature", BindingMode.TwoWay, source: this));

        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Cached for matching replies by UniqueId; while it is null, every incoming message is
            // dropped.
            _deviceModel = this.BindingContext as DeviceModel;
            if (_deviceModel == null) return;

            this._mqttService = await CommFactory.GetMqttService();
            if (_mqttService == null) return;

            // Subscribing on each appearance is paired with the unsubscribe in OnDisappearing, so
            // returning to the page does not add a second handler.
            _mqttService.MessageRecieved += MqttService_MessageRecieved;

            OnRefresh();
        }

        private void OnRefresh()
        {
            if (_mqttService == null) return;

            var deviceObject = this.BindingContext as DeviceModel;
            if (deviceObject == null) return;
            // The reply to this one-device request comes back through MqttService_MessageRecieved.
            _mqttService.SendRoomDevicesInfoRequest(new List<DeviceModel>() { deviceObject });

            ToggleBusy(true);

            // Set time until no feedback; only the latest refresh of the shown page checks it
            var refresh = ++_refreshCount;
            // Example: a refresh captures 3; a second refresh or leaving the page raises the
            // counter to 4, so the first timer sees 3 != 4 and the && skips CheckDeviceInfoTask.
            // Either way the lambda yields false, so the timer fires once.
            Device.StartTimer(TimeSpan.FromMinutes(1), () => refresh == _refreshCount && CheckDeviceInfoTask());
        }

        private bool CheckDeviceInfoTask()
        {
            // Runs once, a minute after the latest refresh. busyContainer still being visible means
            // no matching reply arrived, because any matching message or Cancel hides it. If Cancel
            // was pressed, no alert is shown.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (busyContainer.IsVisible)
                {
                    ToggleBusy(false);
                    await DisplayAlert("Hearthline Living", "No feedback from device!" + Environment.NewLine +
                                                         "Please check if device is connected properly and turned On."
                        , "Ok");
                    await this.Navigation.PopAsync();
                }
            });
            // Returning false makes the timer fire only once. A new refresh starts a new one and
            // makes this one's check lapse.
            return false;
        }

        void OnCancelHubLookupClicked(object sender, EventArgs e)
        {
            // Hides the overlay; the pending timer still fires but then finds busyContainer
            // hidden.
            ToggleBusy(false);
        }

        private void ToggleBusy(bool isbusy)
        {
            // busyContainer's visibility is the signal CheckDeviceInfoTask reads, so it must be
            // cleared wherever waiting ends.
            busyContainer.IsVisible = isbusy;
            busyIndicator.IsVisible = isbusy;
            busyIndicator.IsRunning = isbusy;
        }

        private void MqttService_MessageRecieved(object sender, DeviceMessageBase e)
        {
            if (e == null) return;

            // Only state reports and info replies are handled, and only when they are
            // EspThermostatMessage instances; all other messages are ignored.
            if (e.MessageType == DeviceMessageType.DeviceStateInfo || e.MessageType == DeviceMessageType.DeviceInfoReplied)
            {
                var thermostatMessage = e as EspThermostatMessage;
                if (thermostatMessage == null) return;

                // Device ids are compared case-insensitively, so "abc1" matches "ABC1". Replies
                // for other devices leave the overlay up.
                if (thermostatMessage.ClientId == null || _deviceModel == null ||
                    thermostatMessage.ClientId.ToUpperInvariant() != _deviceModel.UniqueId.ToUpperInvariant())
                    return;

                Device.BeginInvokeOnMainThread(() =>
                {
                    // The overlay is hidden even when the reply is dropped below, since any
                    // matching reply shows the device is responding.
                    ToggleBusy(false);

                    if (_updateDelayRequired)
                    {
                        _updateDelayRequired = false;
                        return;
                    }

                    _feedbackStates = true;

                    // Each value is set only when it differs, which avoids needless change
                    // callbacks.
                    if (RoomTemperature != thermostatMessage.RoomTemperature)
                        RoomTemperature = (int)thermostatMessage.RoomTemperature;

                    // Set while _feedbackStates is true, so if this change reaches
                    // OnMasterSwitchStateChanged, it returns without sending a command.
                    if (State != thermostatMessage.State)
                        State = thermostatMessage.State;

                    if (SetTemperature != thermostatMessage.Temperature)
                        SetTemperature = (int)thermostatMessage.Temperature;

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

            // Stops replies from reaching a page that is no longer shown.
            if (_mqttService != null)
                _mqttService.MessageRecieved -= MqttService_MessageRecieved;
        }




        /// <summary>
        /// Display-only value, written from device replies.
        /// </summary>
        public int RoomTemperature
        {
            get { return (int)GetValue(RoomTemperatureProperty); }
            set { SetValue(RoomTemperatureProperty, value); }
        }


        public int SetTemperature
        {
            get { return (int)GetValue(SetTemperatureProperty); }
            set { SetValue(SetTemperatureProperty, value); }
        }

        public bool State
        {
            get { return (bool)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        /// <summary>
        /// Reads the handler into a local first, so a subscriber removed between the check and the
        /// call cannot cause a null call.
        /// </summary>
        private void RaiseSetTemperatureChanged()
        {
            var handler = this.SetTemperatureChanged;
            if (handler != null) handler(this, this.SetTemperature);
        }

        private void RaiseStateChanged(bool newState)
        {
            var handler = StateChanged;
            if (handler != null) handler(this, newState);
        }

        void OnThermostatMasterSwitchToggled(object sender, ToggledEventArgs e)
        {

        }

        /// <summary>
        /// Sends the new power state together with the current SetTemperature.
        /// </summary>
        private void OnMasterSwitchStateChanged(object sender, bool state)
        {
            if (_feedbackStates) return;

            // Set flag to control boolean value of "State" property
            _updateDelayRequired = true;
            // The flag is set even when no service exists, so the next reply, if any, is still
            // skipped.
            if (_mqttService == null) return;

            // Send feedback
            var deviceModel = this.BindingContext as DeviceModel;
            _mqttService.SendThermostatCommand(deviceModel, state, SetTemperature);

        }

        /// <summary>
        /// Only changes SetTemperature, raising SetTemperatureChanged; no command is sent here.
        /// </summary>
        private void OnDecreaseTempClicked(object sender, EventArgs e)
        {
            // Set flag to control boolean value of "SetTemp" property
            _updateDelayRequired = true;

            var temp = this.SetTemperature - 1;

            // Lower bound is 18: at 18, temp becomes 17, which fails the test, so the value stays
            // 18.
            if (temp >= 18)
                SetTemperature = temp;
            else
            {
                SetTemperature = 18;
            }
        }

        /// <summary>
        /// Mirror of OnDecreaseTempClicked; it changes the value locally and sends nothing.
        /// </summary>
        private void OnIncreaseTempClicked(object sender, EventArgs e)
        {
            // Set flag to control boolean value of "SetTemp" property
            _updateDelayRequired = true;

            var temp = SetTemperature + 1;
            // Upper bound is 30: at 30, temp becomes 31, so the value stays 30.
            if (temp <= 30)
                SetTemperature = temp;
            else
            {
                SetTemperature = 30;
            }
        }

        /// <summary>
        /// Turning the switch on shows and enables the adjust buttons and returns without sending
        /// anything. Turning it off hides them, shows txtDesiredTemp, then sends State and the
        /// adjusted SetTemperature to the device.
        /// </summary>
        private void OnSetTempToggled(object sender, bool state)
        {
            if (state)
            {
                control_Panel.Opacity = 1;
                txtDesiredTemp.IsVisible = false;
                BtnIncreseTemp.IsEnabled = true;
                BtnDecreaseTemp.IsEnabled = true;
                return;
            }
            else
            {
                control_Panel.Opacity = 0;
                BtnIncreseTemp.IsEnabled = false;
                BtnDecreaseTemp.IsEnabled = false;
                txtDesiredTemp.IsVisible = true;
            }

            // Update device by SetTemperature value
            if (_mqttService == null) return;
            var deviceModel = this.BindingContext as DeviceModel;
            _mqttService.SendThermostatCommand(deviceModel, State, SetTemperature);
        }
    }
}
