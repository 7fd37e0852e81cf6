/*
 * A page for one gesture device that asks the hub, over MQTT, for the device's gesture events and
 * shows a busy overlay while it waits. Each refresh subscribes to incoming messages, sends the
 * request and starts a one-minute timeout; the reply handler fills one shared GestureLocalModel
 * with the actions for each of five directions and hides the overlay. If the overlay is still up
 * when the timeout fires, it is hidden and an alert is shown. The filled model is handed to the
 * setup page when the user opens it.
 */
using Torbelix.Automation.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torbelix.Automation.Client.Views.DeviceUserControls
{
    public partial class GestureDeviceControl : ContentPage
    {

        private DeviceModel _deviceModel;

        private IMqttServiceBase mqttService;
        private GestureLocalModel gestureEventModel;
        /// <summary>
        /// Token for the pending timeout. For example, a refresh sets it to 1 and leaving the page
        /// makes it 2, so the timer that fires a minute later compares 1 with 2, returns false and
        /// shows nothing.
        /// </summary>
        private int _refreshCount;

        public GestureDeviceControl(DeviceModel deviceModel)
        {
            InitializeComponent();

            // Only iOS gets a toolbar refresh button; elsewhere a refresh happens only when the
            // page appears.
            ToolbarItem ti = null;

            if (Device.OS == TargetPlatform.iOS)
            {
                ti = new ToolbarItem("refresh", "refresh32", () => { OnRefresh(); });
            }

            if (ti != null)
                ToolbarItems.Add(ti);

            this._deviceModel = deviceModel;

            // The model is created once per page and keyed by the device's UniqueId; each reply
            // refills its lists.
            gestureEventModel = new GestureLocalModel() { GestureDeviceUniqueId = deviceModel.UniqueId };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            OnRefresh();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // A pending timeout no longer applies once the page is left; OnAppearing's refresh
            // starts a new one.
            _refreshCount++;
        }

        private async void OnRefresh()
        {
            // If no service is returned, the refresh does nothing: no request is sent, no overlay
            // is shown and no timeout is started.
            mqttService = await CommFactory.GetMqttService();

            if (mqttService != null)
            {
                // Removing the handler before adding it keeps it attached once to this service
                // instance, so repeated refreshes don't run the handler several times per message.
                mqttService.MessageRecieved -= MqttService_MessageRecieved;
                mqttService.MessageRecieved += MqttService_MessageRecieved;

                mqttService.SendGetGestureEventsRequest(_deviceModel.UniqueId);

                ToggleBusy(true);

                // One-shot timeout: CheckDeviceInfoTask returns false, so the timer fires once, a
                // minute after each refresh; only the latest refresh of the shown page checks it.
                var refresh = ++_refreshCount;
                // When the refresh is stale, && skips CheckDeviceInfoTask and the false result
                // stops the timer without an alert.
                Device.StartTimer(TimeSpan.FromMinutes(1), () => refresh == _refreshCount && CheckDeviceInfoTask());
            }
        }

        private bool CheckDeviceInfoTask()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The overlay is still visible only if no reply has hidden it and the user hasn't
                // cancelled, so the alert appears only in that case.
                if (busyContainer.IsVisible)
                {
                    ToggleBusy(false);
                    await DisplayAlert("Domo Hub", string.Format("No event found..", Environment.NewLine), "Ok");
                }
            });

            return false;
        }

        private void OnCancelHubLookupClicked(object sender, EventArgs e)
        {
            // Cancelling only hides the overlay. The timer keeps running but finds the overlay
            // hidden and shows no alert.
            ToggleBusy(false);
        }

        private void ToggleBusy(bool isbusy)
        {
            busyContainer.IsVisible = isbusy;
            busyIndicator.IsVisible = isbusy;
            busyIndicator.IsRunning = isbusy;
        }

        private void MqttService_MessageRecieved(object sender, Pcl.Common.Communication.Messages.DeviceMessageBase e)
        {
            if (e == null)
                return;

            // Messages of any other type are ignored and leave the overlay as it is.
            var message = e as GestureEventMessage;

            if (message == null)
                return;

            var gestureEvents = message.GestureEvents;

            // The hub's reply replaces every gesture's list; a gesture it doesn't name, or every
            // gesture when it sends no events, is left empty.
            gestureEventModel.UpGestureActions = new List<GestureActionInfo>();
            gestureEventModel.DownGestureActions = new List<GestureActionInfo>();
            gestureEventModel.LeftGestureActions = new List<GestureActionInfo>();
            gestureEventModel.RightGestureActions = new List<GestureActionInfo>();
            gestureEventModel.HoldGestureActions = new List<GestureActionInfo>();

            if (gestureEvents != null)
            {
                // Only the first event in the reply is used; any later events are ignored.
                var gestureEvent = gestureEvents.FirstOrDefault();

                if (gestureEvent != null && gestureEvent.GestureActions != null)
                {
                    foreach (var act in gestureEvent.GestureActions)
                    {
                        // The device name comes from the local database. When no record matches,
                        // the name sent by the hub is kept.
                        var actDevice = App.Database.GetRecord<DeviceModel>(d => d.UniqueId == act.DeviceUniqueId);
                        if (actDevice != null)
                        {
                            act.DeviceName = actDevice.Name;
                        }

                        // Point types other than On_Off and Dimmer keep their PointName unchanged.
                        switch (act.DevicePointType)
                        {
                            case DevicePointType.On_Off:
                                act.PointName = "On Off Switch";
                                break;
                            case DevicePointType.Dimmer:
                                act.PointName = "Dimmer";
                                break;
                            default:
                                break;
                        }
                    }

                    // Groups by gesture so each direction's list is replaced as a whole.
                    var actionsGroup = from ga in gestureEvent.GestureActions
                                       group ga by ga.GestureType into g
                                       select g;

                    foreach (var g in actionsGroup)
                    {
                        // Groups with a GestureType other than these five are dropped.
                        if (g.Key == GestureType.Up)
                        {
                            gestureEventModel.UpGestureActions = g.ToList();
                        }
                        else if (g.Key == GestureType.Down)
                        {
                            gestureEventModel.DownGestureActions = g.ToList();
                        }
                        else if (g.Key == GestureType.Left)
                        {
                            gestureEventModel.LeftGestureActions = g.ToList();
                        }
                        else if (g.Key == GestureType.Right)
                        {
                            gestureEventModel.RightGestureActions = g.ToList();
                        }
                        else if (g.Key == GestureType.Hold)
                        {
                            gestureEventModel.HoldGestureActions = g.ToList();
                        }
                    }

                }
            }

            // The overlay is hidden through the main-thread dispatcher, just as the timeout
            // callback does.
            Device.BeginInvokeOnMainThread(() =>
            {
                ToggleBusy(false);
            });
        }

        private async void OnSetupGesturesClicked(object sender, EventArgs e)
        {
            // The page gets the same model instance, so it holds whatever the latest reply set.
            // Before any reply, only GestureDeviceUniqueId has been set here.
            await this.Navigation.PushAsync(new GestureDeviceSetup(gestureEventModel));
        }
    }
}
