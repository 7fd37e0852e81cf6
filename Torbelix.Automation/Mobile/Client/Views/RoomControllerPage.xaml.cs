/*
 * Shows one device's controls and keeps them in step with the device over MQTT. When the page is
 * shown, it takes the DeviceModel from its binding context. It then builds a header and one
 * templated view per active point, and asks the service for the device's state. A one-minute check
 * pops the page if no reply has hidden the busy overlay by then. Replies for this device update
 * the bound point models while _feedbackStates is set, so control handlers raised by those updates
 * send nothing back. User changes to switches and dimmers go out as commands only while the
 * service is connected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Torbelix.Automation.Mobile.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Mobile.Client.Controls;
using Torbelix.Automation.Client.Communication.Mqtt;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.Mqtt.Messages;
using Torbelix.Automation.Pcl.Common.Models;
using Plugin.Connectivity;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace Torbelix.Automation.Mobile.Client.Views
{
    public partial class RoomControllerPage : ContentPage
    {
        #region Fields

        private IMqttServiceBase _mqttService;
        /// <summary>
        /// Holds only the current device model and is rebuilt on each OnAppearing. Replies are
        /// looked up in it by host name, and while it is null both message handlers drop every
        /// message.
        /// </summary>
        private ObservableCollection<DeviceModel> DeviceCollection;
        private DeviceModel _deviceModel;
        /// <summary>
        /// Static, so one lock is shared by every instance of this page; it wraps the model updates
        /// made from incoming replies.
        /// </summary>
        public static object _lock = new object();
        /// <summary>
        /// Set only while reply data is written into point models. The control handlers return
        /// early while it is set, so a change that came from the device is not sent back as a
        /// command.
        /// </summary>
        private volatile bool _feedbackStates = false;
        /// <summary>
        /// Counts the state requests; a one-minute check applies only while no newer request has
        /// been sent and the page has not been left since its own.
        /// </summary>
        private int _refreshCount;

        #endregion

        public RoomControllerPage()
        {
            InitializeComponent();
            InitCommService();

            ToolbarItem refreshItem = null;
            // On iOS the refresh item has no icon; on Android it uses the refresh32 image.
            if (Device.OS == TargetPlatform.iOS)
                refreshItem = new ToolbarItem("refresh", null, () => { OnRefresh(); }, ToolbarItemOrder.Default, 0);
            if (Device.OS == TargetPlatform.Android)
                refreshItem = new ToolbarItem("refresh", "refresh32", () => { OnRefresh(); }, ToolbarItemOrder.Default, 0);

            ToolbarItems.Add(refreshItem);
        }

        #region Event Handlers

        private void OnRefresh()
        {
            if (_mqttService != null)
            {
                // The device is read from the binding context rather than _deviceModel, so a
                // refresh started by InitCommService does not depend on OnAppearing having run.
                var deviceModel = BindingContext as DeviceModel;
                if (deviceModel == null) return;

                _mqttService.SendRoomDevicesInfoRequest(new List<DeviceModel>() { deviceModel });
                // IR set-top boxes get no busy overlay and no timeout; every other device type
                // waits for a reply.
                if (deviceModel.DeviceType != DeviceType.ESP_STB_IR)
                {
                    ToggleBusy(true);
                    // Capturing the new count lets the timer tell whether it is still the latest
                    // request. Example: refreshes 3 and then 4 are sent; when the timer for 3
                    // fires, 3 != 4, so the && stops before CheckDeviceInfoTask and the callback
                    // returns false.
                    var refresh = ++_refreshCount;
                    Device.StartTimer(TimeSpan.FromMinutes(1), () => refresh == _refreshCount && CheckDeviceInfoTask());
                }
            }
        }

        private bool CheckDeviceInfoTask()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {

                // A matching reply calls ToggleBusy(false), and so does the cancel button. A
                // visible overlay here therefore means neither happened within the minute.
                if (busyContainer.IsVisible)
                {
                    ToggleBusy(false);
                    await DisplayAlert("SLI Smart Home",
                        string.Format(
                            "No feedback from device!{0}Please check if device is connected properly and turned On.",
                            Environment.NewLine), "Ok");
                    // Leaves the page once the alert has been dismissed.
                    await Navigation.PopAsync();
                }
            });

            // Returning false makes the timer fire only once. Each refresh starts its own
            // one-minute check, which a newer refresh or leaving the page makes void.
            return false;
        }

        private void OnCancelHubLookupClicked(object sender, EventArgs e)
        {
            // Hiding the overlay also disarms the pending timeout, because CheckDeviceInfoTask
            // acts only while the overlay is visible.
            ToggleBusy(false);
        }

        private void ToggleBusy(bool isbusy)
        {
            // The container and the indicator are shown and hidden together; the container's
            // visibility is what the timeout check tests.
            busyContainer.IsVisible = isbusy;
            busyIndicator.IsVisible = isbusy;
            busyIndicator.IsRunning = isbusy;
        }

        private async void InitCommService()
        {
            // Because this is async void, the constructor returns before the service is assigned.
            // OnAppearing and OnRefresh check for null and send no request until the service has
            // arrived, so the request the page missed is sent once the service is here.
            _mqttService = await CommFactory.GetMqttService(false);
            _mqttService.MessageRecieved += MqttService_MessageRecieved;
            OnRefresh();
        }

        /// <summary>
        /// The handler is detached while the page is hidden, and OnAppearing attaches it again.
        /// The controls are cleared because OnAppearing rebuilds every control each time the page
        /// is shown. Clearing here stops duplicate rows from appearing.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // A pending timeout no longer applies once the page is left; OnAppearing asks again.
            _refreshCount++;
            if (_mqttService != null)
                _mqttService.MessageRecieved -= MqttService_MessageRecieved;
            deviceContainer.Children.Clear();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _deviceModel = BindingContext as DeviceModel;
            // Without a device or its point list, nothing is built. On that path the handler is
            // not attached again and no state is requested.
            if (_deviceModel == null || _deviceModel.Points == null) return;

            // With the service already here, the handler is attached again and the state is asked
            // for; otherwise InitCommService does both once the service arrives. Removing before
            // adding keeps exactly one subscription.
            if (_mqttService != null)
            {
                _mqttService.MessageRecieved -= MqttService_MessageRecieved;
                _mqttService.MessageRecieved += MqttService_MessageRecieved;
                OnRefresh();
            }

            // A fresh collection holding just this device, which the reply handler searches by
            // host name.
            DeviceCollection = new ObservableCollection<DeviceModel>();
            DeviceCollection.Add(_deviceModel);

            var headerStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 10)
            };
            var deviceDetailStackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };
            deviceDetailStackLayout.Children.Add(new Image()
            {
                Source = ImageSource.FromFile(_deviceModel.DeviceImage),
                HeightRequest = 26,
                WidthRequest = 26,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFill
            });
            // Adds only the space of an empty 22-point label between the icon and the name.
            deviceDetailStackLayout.Children.Add(new Label()
            {
                Text = "",
                FontSize = 22,
                VerticalOptions = LayoutOptions.Center
            });
            // Falls back to the host name when the name is null, empty or whitespace.
            deviceDetailStackLayout.Children.Add(new Label()
            {
                Text = string.IsNullOrWhiteSpace(_deviceModel.Name) ? _deviceModel.HostName : _deviceModel.Name,
                FontSize = 22,
                VerticalOptions = LayoutOptions.Center
            });
            headerStackLayout.Children.Add(deviceDetailStackLayout);
            headerStackLayout.Children.Add(new BoxView()
            {
                HorizontalOptions = LayoutOptions.Fill,
                HeightRequest = 2,
                BackgroundColor = Color.Gray
            });
            deviceContainer.Children.Add(headerStackLayout);

            foreach (var item in _deviceModel.Points)
            {
                // Null and inactive points get no view. Activity is read only when the page is
                // shown, so a point made active by a later reply appears only after the page is
                // shown again.
                if (item == null || !item.IsActive) continue;
                var dpView = GetDevicePointView(item, _deviceModel);
                // Point types with no template for this device type yield null and are skipped.
                if (dpView != null) deviceContainer.Children.Add(dpView);
            }

        }

        private void MqttService_MessageRecieved(object sender, DeviceMessageBase message)
        {
            // Messages that arrive while DeviceCollection is still null are dropped.
            if (message == null || DeviceCollection == null) return;

            if (message.MessageType == Pcl.Common.Communication.Messages.DeviceMessageType.DeviceStateInfo ||
                message.MessageType == Pcl.Common.Communication.Messages.DeviceMessageType.DeviceInfoReplied)
            {
                // The client id is compared with the device's unique id after upper-casing both,
                // so "ab12" matches "AB12"; messages for other devices are ignored.
                if (message.ClientId == null || _deviceModel == null ||
                    !String.Equals(message.ClientId.ToUpperInvariant(), _deviceModel.UniqueId.ToUpperInvariant()))
                    return;
                // The model updates are queued to the main thread, so the bound controls are
                // changed from the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    lock (_lock)
                    {
                        var managedDeviceMsg = message as ManagedDeviceMessage;
                        if (managedDeviceMsg == null || managedDeviceMsg.Device == null) return;

                        var device = managedDeviceMsg.Device;

                        var dModel = DeviceCollection.FirstOrDefault(ld => ld.HostName == device.HostName);

                        if (dModel != null && device != null && device.PointInfos != null)
                        {
                            // Hiding the overlay here is what makes the pending one-minute check
                            // do nothing. It happens once the device is found and the reply
                            // carries point data, even if no point matches.
                            ToggleBusy(false);

                            foreach (var dp in device.PointInfos)
                            {
                                // A reply point matches a local point only when both its pin and
                                // its point type are equal.
                                var dpModel = dModel.Points.FirstOrDefault(ldp => ldp.Pin == dp.Pin && ldp.PointType == dp.PointType);
                                if (dpModel != null)
                                {
                                    // The flag is raised around the writes, so switch and dimmer
                                    // handlers raised by these property changes return early
                                    // instead of sending the state back to the device.
                                    _feedbackStates = true;

                                    // Each property is written only when it differs, so unchanged
                                    // values are not written again.
                                    if (dpModel.IsActive != dp.IsActive)
                                        dpModel.IsActive = dp.IsActive;
                                    if (dpModel.State != dp.State)
                                        dpModel.State = dp.State;
                                    if (dpModel.DimmerSteps != dp.DimmerSteps)
                                        dpModel.DimmerSteps = dp.DimmerSteps;

                                    _feedbackStates = false;
                                }
                            }
                        }
                    }
                });
            }
        }

        #region Event Handlers - Controls

        private View GetDevicePointView(DevicePointModel model, DeviceModel device)
        {
            DataTemplate dTemplate = null;
            // Chooses a template by device type and then by point type; any other combination
            // leaves dTemplate null.
            if (device.DeviceType == DeviceType.SmartTouchBoard)
            {
                if (model.PointType == DevicePointType.On_Off)
                    dTemplate = Resources["onOffSwitchDataTemplate"] as DataTemplate;
                else if (model.PointType == DevicePointType.Dimmer)
                    dTemplate = Resources["dimmerSwitchDataTemplate"] as DataTemplate;
            }
            else if (device.DeviceType == DeviceType.ESP_STB_IR)
            {
                // All three set-top box point types share one IR template.
                if (model.PointType == DevicePointType.IR_STB_TataSky || model.PointType == DevicePointType.IR_STB_Airtel || model.PointType == DevicePointType.IR_STB_DishTv)
                    dTemplate = Resources["IRDeviceDataTemplate"] as DataTemplate;
            }
            else if (device.DeviceType == DeviceType.ESP_HP_OnOff)
            {
                if (model.PointType == DevicePointType.On_Off)
                    dTemplate = Resources["espHPOnOffSwitchDataTemplate"] as DataTemplate;
            }
            else if (device.DeviceType == DeviceType.ESP_Dimmer)
            {
                // ESP dimmer devices reuse the plain on/off template, but Wl_Dimmer points get the
                // separate wireless dimmer template.
                if (model.PointType == DevicePointType.On_Off)
                    dTemplate = Resources["onOffSwitchDataTemplate"] as DataTemplate;
                else if (model.PointType == DevicePointType.Wl_Dimmer)
                    dTemplate = Resources["wlDimmerSwitchDataTemplate"] as DataTemplate;
            }
            else if (device.DeviceType == DeviceType.ESP_TouchBoard)
            {
                if (model.PointType == DevicePointType.On_Off)
                    dTemplate = Resources["onOffSwitchDataTemplate"] as DataTemplate;
                else if (model.PointType == DevicePointType.Dimmer)
                    dTemplate = Resources["dimmerSwitchDataTemplate"] as DataTemplate;
            }
            if (dTemplate == null) return null;

            // Each call creates new content from the template. Only its inner View is kept, and it
            // gets the point model as binding context, which the control handlers read back.
            var viewCell = dTemplate.CreateContent() as ViewCell;
            if (viewCell == null || viewCell.View == null) return null;
            var view = viewCell.View;
            view.BindingContext = model;
            return view;
        }


        private async void OnStbIRPointClicked(object sender, EventArgs args)
        {
            var model = (sender as View).BindingContext as DevicePointModel;
            if (model == null) return;
            // The set-top box page receives the point model as its binding context.
            await Navigation.PushAsync(new SetTopBoxController() { BindingContext = model });
        }

        private async void OnOnOffSwitchToggled(object sender, ToggledEventArgs e)
        {
            // Changes caused by reply data are ignored, so they are not sent back.
            if (_feedbackStates) return;

            var model = (sender as View).BindingContext as DevicePointModel;
            if (model == null) return;

            // The command is sent on a thread-pool thread and only while the service exists and is
            // connected; otherwise the switch change is not sent.
            await Task.Run(() =>
            {
                if (_mqttService != null && _mqttService.IsConnected)
                {
                    _mqttService.SetOnOffCommand(model);
                }
            });
        }

        private async void OnOnOffSwitchStateChanged(object sender, bool state)
        {
            if (_feedbackStates) return;

            var model = (sender as View).BindingContext as DevicePointModel;
            if (model == null) return;

            await Task.Run(() =>
            {
                if (_mqttService != null && _mqttService.IsConnected)
                {
                    _mqttService.SetOnOffCommand(model);
                }
            });
        }

        private void OnDimmerValueChanged(object sender, DimmerControlValueChangedEventArgs e)
        {
            if (_feedbackStates) return;

            // Events that report no change send nothing.
            if (e.NewValue == e.OldValue) return;

            var dc = sender as DimmerControl;
            if (dc == null) return;

            var dm = dc.BindingContext as DevicePointModel;
            if (dm == null) return;

            // IEEERemainder is zero only for exact multiples of 20, so a slide sends at most one
            // command per 20-step mark. Example: 40 gives 0 and is sent; 50 gives 50 - 20*2 = 10
            // and is not. Unlike the switch handlers, this sends on the calling thread.
            if (Math.IEEERemainder(e.NewValue, 20) == 0 && _mqttService != null && _mqttService.IsConnected)
                _mqttService.SetDimmerCommand(dm);
        }

        private void OnWlDimmerValueChanged(object sender, DimmerControlValueChangedEventArgs e)
        {
            if (_feedbackStates) return;

            if (e.NewValue == e.OldValue) return;

            var dc = sender as WlDimmerControl;
            if (dc == null) return;

            var dm = dc.BindingContext as DevicePointModel;
            if (dm == null) return;

            // Same rule with steps of 25: 75 gives 0 and is sent, while 80 gives 80 - 25*3 = 5 and
            // is not.
            if (Math.IEEERemainder(e.NewValue, 25) == 0 && _mqttService != null && _mqttService.IsConnected)
                _mqttService.SetWl_DimmerCommand(dm);
        }

        #endregion

        private async void OnEspHpOnOffSwitchToggled(object sender, ToggledEventArgs e)
        {
            if (_feedbackStates) return;

            var model = (sender as View).BindingContext as DevicePointModel;
            if (model == null) return;

            // Sends the same on/off command as the other switches, off the UI thread and only
            // while connected.
            await Task.Run(() =>
            {
                if (_mqttService != null && _mqttService.IsConnected)
                {
                    _mqttService.SetOnOffCommand(model);
                }
            });
        }

        private void OnEspHpOnOffMessageReceived(object sender, TorbelixEspHpOnOffCmdMessage message)
        {
            // Unlike MqttService_MessageRecieved, this handler matches by host name and device
            // type only, with no client id check.
            if (message == null || DeviceCollection == null) return;

            if (message.MessageType == TorbelixMqttMessageType.DeviceInfoReplied ||
                message.MessageType == TorbelixMqttMessageType.DeviceStateInfo)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    lock (_lock)
                    {
                        // For ESP_HP_OnOff devices the state is taken from the first point of the model
                        // whose host name matches.
                        var model = DeviceCollection.FirstOrDefault(ld => ld.HostName == message.HostName && ld.DeviceType == DeviceType.ESP_HP_OnOff);
                        if (model != null)
                        {
                            var dpModel = model.Points.FirstOrDefault();

                            if (dpModel != null)
                            {
                                // Only State is updated from this message type, under the same
                                // feedback flag that keeps the switch handler from sending it
                                // back.
                                _feedbackStates = true;

                                if (dpModel.State != message.State)
                                    dpModel.State = message.State;

                                _feedbackStates = false;
                            }
                        }
                    }
                });
            }
        }

        #endregion
    }
}
