/*
 * A Xamarin.Forms page that shows whether alerts are enabled on a smoke detector bound as a
 * DeviceModel, and lets the user switch them over MQTT. When the page appears it subscribes to the
 * MQTT service and sends an info request. A busy indicator stays up until a matching reply
 * arrives, the user cancels, or a one-minute timeout shows an alert and leaves the page. Matching
 * alert or info replies copy EnableAlerts into State, which is two-way bound to the toggle. User
 * toggles send a command, and two volatile flags keep replies and toggles from echoing each other.
 */
using Torbelix.Automation.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.Models;

using System;

using Xamarin.Forms;

namespace Torbelix.Automation.Client.Views.DeviceUserControls
{
    public partial class SmokeDetectorDeviceControl : ContentPage
    {
        /// <summary>
        /// Assigned in OnAppearing. It stays null if the factory returns null, and then refreshes
        /// and commands do nothing.
        /// </summary>
        private IMqttServiceBase _mqttService;
        /// <summary>
        /// True only while a reply's value is being written into State, so
        /// OnMasterSwitchStateChanged can tell that change apart from a user toggle and not send it
        /// back as a command.
        /// </summary>
        private volatile bool _feedbackStates;
        /// <summary>
        /// Set by a user toggle. The next matching reply only hides the busy indicator and leaves
        /// State untouched, then clears this flag.
        /// </summary>
        private volatile bool _updateDelayRequired;
        /// <summary>
        /// Captured from BindingContext on each refresh. Replies are matched against its UniqueId,
        /// so all replies are ignored until a refresh has run.
        /// </summary>
        private DeviceModel _deviceModel;
        private int _refreshCount;
        public static readonly BindableProperty StateProperty = BindableProperty.Create<LaserDeviceControl, bool>(w => w.State,
                                                                                                                    false,
                                                                                                                    BindingMode.OneWay,
                                                                                                                    propertyChanged: (bindable, oldvalue, newvalue) =>
                                                                                                                    { });

        public SmokeDetectorDeviceControl()
        {
            InitializeComponent();

            ToolbarItem toolItem = null;

            if (Device.OS == TargetPlatform.iOS)
            {
                toolItem = new ToolbarItem("refresh", null, () =>
                {
                    OnRefresh();
                });

            }

            if (Device.OS == TargetPlatform.Android)
            {
                toolItem = new ToolbarItem("refresh", "refresh32", () =>
                {
                    OnRefresh();
                });
            }

            if (Device.OS == TargetPlatform.WinPhone || Device.OS == TargetPlatform.Windows)
            {
                toolItem = new ToolbarItem("Refresh", "refresh32.png", () =>
                {
                    OnRefresh();
                });
            }


            ToolbarItems.Add(toolItem);

            // Two-way binding: reply values written to State show on the switch, and user flips
            // flow back into State.
            Laser_AlertSwitch.SetBinding(Torbelix.Automation.Mobile.Client.Controls.TorbelixToggleButton.StateProperty, new Binding("State", BindingMode.TwoWay, source: this));
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();


            // Only a DeviceModel context gets a service, a subscription and an initial refresh.
            if (BindingContext is DeviceModel)
            {
                _mqttService = await CommFactory.GetMqttService(false);
                if (_mqttService == null)
                {
                    return;
                }
                // Paired with the removal in OnDisappearing, so each appearance adds one handler
                // and each disappearance removes it.
                _mqttService.MessageRecieved += MqttService_MessageRecieved;

                OnRefresh();
            }
        }

        private void OnRefresh()
        {
            if (_mqttService != null)
            {
                _deviceModel = BindingContext as DeviceModel;

                if (_deviceModel == null)
                {
                    return;
                }

                _mqttService.SendRoomDevicesInfoRequest(new System.Collections.Generic.List<DeviceModel>
                {
                    _deviceModel
                });

                // The busy indicator stays visible until a matching reply, a cancel click, or the
                // timeout.
                ToggleBusy(true);

                // Each refresh starts its own one-minute timeout check, which applies only while it
                // is still the latest refresh of the shown page.
                var refresh = ++_refreshCount;
                // CheckDeviceInfoTask returns false, and a superseded refresh short-circuits to
                // false, so the timer fires at most once.
                Device.StartTimer(TimeSpan.FromMinutes(1), () => refresh == _refreshCount && CheckDeviceInfoTask());
            }
        }

        /// <summary>
        /// Acts only if the busy container is still visible, meaning no reply or cancel came within
        /// the minute. It then alerts and pops the page, which runs OnDisappearing.
        /// </summary>
        private bool CheckDeviceInfoTask()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (busyContainer.IsVisible)
                {
                    ToggleBusy(false);

                    await DisplayAlert("Home Hub", String.Format("No feedback from device!{0}Please check if device is connected properly and turned On.", Environment.NewLine), "Ok");

                    await Navigation.PopAsync();
                }
            });

            return false;
        }

        private void OnCancelHubLookupClicked(object sender, EventArgs e)
        {
            // Hiding the busy container also makes a pending timeout check do nothing.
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
            // Filters in order: device type, message kind, EspDeviceAlertMessage type, then a
            // case-insensitive client-id match, so "ab12" matches a UniqueId of "AB12".
            if (e == null || e.DeviceType != DeviceType.ESP_SmokeDetector)
            {
                return;
            }

            if (e.MessageType == DeviceMessageType.DeviceAlert || e.MessageType == DeviceMessageType.DeviceInfoReplied)
            {
                var espAlertMsg = e as EspDeviceAlertMessage;

                if (espAlertMsg == null)
                {
                    return;
                }

                if (espAlertMsg.ClientId == null || _deviceModel == null || espAlertMsg.ClientId.ToUpperInvariant() != _deviceModel.UniqueId.ToUpperInvariant())
                {
                    return;
                }

                // UI updates and both flags are handled on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The indicator is hidden before the skip check, so even a skipped reply ends
                    // the wait.
                    ToggleBusy(false);

                    if (_updateDelayRequired)
                    {
                        _updateDelayRequired = false;
                        return;
                    }

                    _feedbackStates = true;

                    if (this.State != espAlertMsg.EnableAlerts)
                    {
                        this.State = espAlertMsg.EnableAlerts;
                    }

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

        public bool State
        {
            get { return (bool)GetValue(SmokeDetectorDeviceControl.StateProperty); }
            set { SetValue(SmokeDetectorDeviceControl.StateProperty, value); }
        }

        private void OnMasterSwitchStateChanged(object sender, bool state)
        {
            if (_feedbackStates)
            {
                return;
            }

            // Set after the feedback check, so the next matching reply is skipped.
            _updateDelayRequired = true;

            if (_mqttService == null)
            {
                return;
            }

            // The device is read fresh from BindingContext, not from _deviceModel.
            var deviceModel = this.BindingContext as DeviceModel;

            _mqttService.SendLaserAlertOnOffCommand(deviceModel, state);
        }
    }
}
