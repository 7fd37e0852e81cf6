/*
 * Edits the actions bound to one gesture device as a tabbed page with one tab per gesture
 * direction, and sends the result over MQTT. The constructor hands each list from the
 * GestureLocalModel to a GestureSetupChildPage, which copies it into its own ActionsData
 * collection and lets the user add, update or clear entries. OnSave is wired to a toolbar item
 * that is created only on Android. It reads every tab's ActionsData, flattens them into one
 * GestureEventInfo and sends it before closing the page. The model's lists are not written back;
 * the tabs' collections are what gets saved.
 */
using System;
using System.Collections.Generic;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Torbelix.Automation.Mobile.Client.Communication;
using Torbelix.Automation.Mobile.Client.Views;
using Torbelix.Automation.Client.Communication.Mqtt;

namespace Torbelix.Automation.Client.Views.DeviceUserControls
{
    public partial class GestureDeviceSetup : TabbedPage
    {
        /// <summary>
        /// Each tab page is assigned in the constructor and read again by OnSave, which pulls the
        /// edited actions from its ActionsData.
        /// </summary>
        private GestureSetupChildPage upGestureActionPage;
        private GestureSetupChildPage downGestureActionPage;
        private GestureSetupChildPage leftGestureActionPage;
        private GestureSetupChildPage rightGestureActionPage;
        private GestureSetupChildPage holdGestureActionPage;

        /// <summary>
        /// Kept so OnSave can copy the device ids into the sent event; its action lists are only
        /// read once, at construction, to seed the tabs.
        /// </summary>
        private GestureLocalModel gestureEventModel;

        public GestureDeviceSetup(GestureLocalModel gestureLocalModel)
        {
            InitializeComponent();

            // The save item is built only when Device.OS reports Android; on other platforms
            // toolBarActionItem stays null and the null check below adds nothing, so this code
            // shows no save item there.
            ToolbarItem toolBarActionItem = null;
            if (Device.OS == TargetPlatform.Android)
                toolBarActionItem = new ToolbarItem("save", "ok", () => { OnSave(); }, ToolbarItemOrder.Default, 0);

            if (toolBarActionItem != null)
                ToolbarItems.Add(toolBarActionItem);

            gestureEventModel = gestureLocalModel;

            // Tabs are added in the order UP, DOWN, LEFT, RIGHT, HOLD, which is also the order in
            // which OnSave concatenates their actions; each child receives the model's list for
            // its own GestureType.
            upGestureActionPage = new GestureSetupChildPage(GestureType.Up, this.gestureEventModel.UpGestureActions)
            {
                Title = "UP"
            };

            this.Children.Add(upGestureActionPage);

            downGestureActionPage = new GestureSetupChildPage(GestureType.Down, this.gestureEventModel.DownGestureActions)
            {
                Title = "DOWN"
            };
            this.Children.Add(downGestureActionPage);

            leftGestureActionPage = new GestureSetupChildPage(GestureType.Left, this.gestureEventModel.LeftGestureActions)
            {
                Title = "LEFT"
            };
            this.Children.Add(leftGestureActionPage);

            rightGestureActionPage = new GestureSetupChildPage(GestureType.Right, this.gestureEventModel.RightGestureActions)
            {
                Title = "RIGHT"
            };
            this.Children.Add(rightGestureActionPage);

            holdGestureActionPage = new GestureSetupChildPage(GestureType.Hold, this.gestureEventModel.HoldGestureActions)
            {
                Title = "HOLD"
            };
            this.Children.Add(holdGestureActionPage);
        }
        /// <summary>
        /// Collects the current actions of all tabs and sends them as one event. If GetMqttService
        /// returns null, nothing is sent and the page stays open, so the user's edits remain in the
        /// tabs.
        /// </summary>
        private async void OnSave()
        {
            var mqtt = await CommFactory.GetMqttService(false);
            if (mqtt != null)
            {
                // A fresh Guid is made on every save, so two saves of the same device produce
                // events with different UniqueId values; only the two device ids come from the
                // model.
                var resultGestureEvent = new GestureEventInfo
                {
                    UniqueId = Guid.NewGuid().ToString(),
                    GestureDeviceUniqueId = gestureEventModel.GestureDeviceUniqueId,
                    GestureDeviceId = gestureEventModel.GestureDeviceId,
                };

                // Each action is copied field by field into a new GestureActionInfo, so the sent
                // objects are separate from those shown in the tabs; the nine listed fields are
                // carried, and the display names PointName and DeviceName are not.
                var gestureEventActionsList = new List<GestureActionInfo>();
                // Up actions go first; with two up, zero down and one hold action the list ends
                // with three entries, the hold one last. Each entry keeps its own GestureType,
                // which is how actions from different tabs stay distinguishable in the single
                // list.
                foreach (var upGestureActions in this.upGestureActionPage.ActionsData)
                {
                    gestureEventActionsList.Add(new GestureActionInfo
                    {
                        DeviceId = upGestureActions.DeviceId,
                        DevicePointId = upGestureActions.DevicePointId,
                        DevicePointType = upGestureActions.DevicePointType,
                        DevicePointUniquePin = upGestureActions.DevicePointUniquePin,
                        DeviceUniqueId = upGestureActions.DeviceUniqueId,
                        DimmLevel = upGestureActions.DimmLevel,
                        GestureType = upGestureActions.GestureType,
                        OnOffState = upGestureActions.OnOffState,
                        TemparatureLevel = upGestureActions.TemparatureLevel
                    });
                }
                foreach (var downGestureActions in this.downGestureActionPage.ActionsData)
                {
                    gestureEventActionsList.Add(new GestureActionInfo
                    {
                        DeviceId = downGestureActions.DeviceId,
                        DevicePointId = downGestureActions.DevicePointId,
                        DevicePointType = downGestureActions.DevicePointType,
                        DevicePointUniquePin = downGestureActions.DevicePointUniquePin,
                        DeviceUniqueId = downGestureActions.DeviceUniqueId,
                        DimmLevel = downGestureActions.DimmLevel,
                        GestureType = downGestureActions.GestureType,
                        OnOffState = downGestureActions.OnOffState,
                        TemparatureLevel = downGestureActions.TemparatureLevel
                    });
                }
                foreach (var leftGestureActions in this.leftGestureActionPage.ActionsData)
                {
                    gestureEventActionsList.Add(new GestureActionInfo
                    {
                        DeviceId = leftGestureActions.DeviceId,
                        DevicePointId = leftGestureActions.DevicePointId,
                        DevicePointType = leftGestureActions.DevicePointType,
                        DevicePointUniquePin = leftGestureActions.DevicePointUniquePin,
                        DeviceUniqueId = leftGestureActions.DeviceUniqueId,
                        DimmLevel = leftGestureActions.DimmLevel,
                        GestureType = leftGestureActions.GestureType,
                        OnOffState = leftGestureActions.OnOffState,
                        TemparatureLevel = leftGestureActions.TemparatureLevel
                    });
                }
                foreach (var rightGestureActions in this.rightGestureActionPage.ActionsData)
                {
                    gestureEventActionsList.Add(new GestureActionInfo
                    {
                        DeviceId = rightGestureActions.DeviceId,
                        DevicePointId = rightGestureActions.DevicePointId,
                        DevicePointType = rightGestureActions.DevicePointType,
                        DevicePointUniquePin = rightGestureActions.DevicePointUniquePin,
                        DeviceUniqueId = rightGestureActions.DeviceUniqueId,
                        DimmLevel = rightGestureActions.DimmLevel,
                        GestureType = rightGestureActions.GestureType,
                        OnOffState = rightGestureActions.OnOffState,
                        TemparatureLevel = rightGestureActions.TemparatureLevel
                    });
                }
                foreach (var holdGestureActions in this.holdGestureActionPage.ActionsData)
                {
                    gestureEventActionsList.Add(new GestureActionInfo
                    {
                        DeviceId = holdGestureActions.DeviceId,
                        DevicePointId = holdGestureActions.DevicePointId,
                        DevicePointType = holdGestureActions.DevicePointType,
                        DevicePointUniquePin = holdGestureActions.DevicePointUniquePin,
                        DeviceUniqueId = holdGestureActions.DeviceUniqueId,
                        DimmLevel = holdGestureActions.DimmLevel,
                        GestureType = holdGestureActions.GestureType,
                        OnOffState = holdGestureActions.OnOffState,
                        TemparatureLevel = holdGestureActions.TemparatureLevel
                    });
                }

                resultGestureEvent.GestureActions = gestureEventActionsList;

                // The event is sent first, and the page closes right after this call returns,
                // without checking any result from it.
                mqtt.SendNewGestureEventData(resultGestureEvent);

                // Removes this page from the navigation stack, so a successful save both sends and
                // leaves the page.
                await Navigation.PopAsync();
            }
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void OnSetupGesturesClicked(object sender, EventArgs e)
        {

        }
    }
}
