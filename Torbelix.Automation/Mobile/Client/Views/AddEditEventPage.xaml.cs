/*
 * Edits a new or existing scheduled event and sends it through an MQTT service when it is saved.
 * The constructor supplies a default event when none is passed and binds the page to it. It also
 * shows either the date panel or the day selection according to the recurrence flag, and the
 * toggle handler keeps that choice in step afterwards. Adding actions opens the device-action page
 * as a modal, waits for it to close, merges the confirmed device's points into the event's action
 * list, and rebuilds the grouped list of ticked actions. Saving checks the name and that some
 * action is ticked, then sends the event and closes.
 */
using Torbelix.Automation.Client;
using Torbelix.Automation.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Communication.Mqtt;
using Torbelix.Automation.Mobile.Client.Controls;
using Torbelix.Automation.Mobile.Client.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views
{
    public partial class AddEditEventPage : ContentPage
    {
        public AddEditEventPage(EventModel model = null)
        {
            InitializeComponent();

            // On other platforms btnOk stays null and no save item is added to the toolbar.
            ToolbarItem btnOk = null;
            // iOS and Android get a toolbar save button.
            if (Device.OS == TargetPlatform.iOS || Device.OS == TargetPlatform.Android)
            {
                btnOk = new ToolbarItem("save", "ok", () =>
                {
                    OnSaveEvent();

                }, ToolbarItemOrder.Default, 0);
            }
            if (btnOk != null)
                ToolbarItems.Add(btnOk);

            // A new event defaults to five minutes from now; Date and Time come from that one
            // moment, so near midnight both move to the next day.
            var start = DateTime.Now.AddMinutes(5);
            // A model that is passed in is kept as it is. A new one gets a fresh GUID and an empty
            // List, and that List matters later because new actions are added through an IList
            // cast.
            if (model == null)
                model = new EventModel()
                {
                    UniqueId = Guid.NewGuid().ToString(),
                    DeviceActions = new List<EventAction>(),
                    Date = start.Date,
                    Time = start.TimeOfDay,

                };

            if (model.IsRecurring)
            {

                pnlDate.IsVisible = false;
                pnlDaySelection.IsVisible = true;
            }
            else
            {
                pnlDate.IsVisible = true;
                pnlDaySelection.IsVisible = false;
            }

            this.Model = model;
            this.BindingContext = Model;


            // Earlier days cannot be picked. The limit is set when the page is built, so it does
            // not move if the page stays open past midnight.
            ctDatePicker.MinimumDate = DateTime.Now.Date;
        }

        private async void OnSaveEvent()
        {
            if (Model != null)
            {
                // Name and at least one ticked action are required before anything is sent.
                if (string.IsNullOrWhiteSpace(Model.Name))
                {
                    UserMessageHelper.ShowToast("Invalid Event name!");
                }
                else if (Model.DeviceActions == null || !Model.DeviceActions.Any(d => d.IsSelected))
                {
                    UserMessageHelper.ShowToast("No action added for the event!");
                }
                else
                {
                    // The service is requested only after validation passes. If no service comes
                    // back, nothing is sent, but the page still closes.
                    var mqttService = await CommFactory.GetMqttService(false);
                    if (mqttService != null)
                    {
                        mqttService.SendNewEventData(Model);
                    }
                    await Navigation.PopAsync();
                }
            }
        }
        public EventModel Model { get; private set; }




        protected override void OnAppearing()
        {
            base.OnAppearing();

        }

        /// <summary>
        /// Repeats the constructor's choice of panels, using e.Value as the switch's new state.
        /// </summary>
        private void IsRecurring_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                pnlDate.IsVisible = false;
                pnlDaySelection.IsVisible = true;
            }
            else
            {
                pnlDate.IsVisible = true;
                pnlDaySelection.IsVisible = false;
            }
        }

        private async void OnAddDeviceActionsClicked(object sender, EventArgs args)
        {
            var addDeviceActionPage = new AddEditEventDeviceActions();
            await Navigation.PushModalAsync(addDeviceActionPage);

            // Execution resumes only after the modal page has disappeared, because PageClosedTask
            // completes in its OnDisappearing.
            var result = await addDeviceActionPage.PageClosedTask;
            if (result)
            {
                DeviceModel deviceModel = addDeviceActionPage.SelectedModel;
                // A confirmed result with no chosen device skips the merge, but the list below is
                // still rebuilt.
                if (deviceModel != null && deviceModel.Points != null)
                {
                    if (Model != null && Model.DeviceActions != null)
                    {

                        // Every point of the device becomes an action, ticked or not. IsSelected
                        // carries the tick, so unticked points are stored too and are filtered out
                        // only for display.
                        foreach (var item in deviceModel.Points)
                        {
                            EventAction eventAction =
                                new EventAction()
                                {
                                    DeviceId = deviceModel.Id,
                                    DeviceUniqueId = deviceModel.UniqueId,
                                    DevicePointId = item.Id,
                                    DevicePointUniquePin = item.Pin,
                                    OnOffState = item.State,
                                    DimmLevel = item.DimmerSteps,
                                    DevicePointType = item.PointType,
                                    DeviceType = deviceModel.DeviceType,
                                    DeviceName = deviceModel.Name,
                                    PointName = item.Name,
                                    IsSelected = item.IsSelected,
                                };

                            // An action is identified by the device's unique id plus the pin, so
                            // confirming the same device again updates its entries instead of
                            // adding duplicates. For example, if Lamp pin 3 is stored as off and
                            // Lamp is confirmed again with pin 3 on, that entry's state changes
                            // and nothing is added.
                            var ev = Model.DeviceActions.FirstOrDefault(d =>
                                        d.DeviceUniqueId == eventAction.DeviceUniqueId
                                        && d.DevicePointUniquePin == eventAction.DevicePointUniquePin);
                            if (ev == null)
                            {
                                (Model.DeviceActions as IList<EventAction>).Add(eventAction);
                            }
                            else // Update event action if already there
                            {
                                ev.IsSelected = eventAction.IsSelected;
                                ev.OnOffState = eventAction.OnOffState;
                                ev.DimmLevel = eventAction.DimmLevel;
                                ev.TemparatureLevel = eventAction.TemparatureLevel;
                            }
                        }
                    }
                    else
                    {
                        // Without a model or an action list, the grouped view is left unchanged.
                        return;
                    }

                }

                // Grouping covers the whole action list, not just this device, so the view shows
                // every device added so far.
                var grpByDeviceName = from c in Model.DeviceActions
                                      group c by c.DeviceName into cGroup
                                      select cGroup;

                List<DeviceActionGroup> deviceActionGroups =
                    new List<DeviceActionGroup>();

                foreach (var grp in grpByDeviceName)
                {
                    var aGroup = new DeviceActionGroup();
                    aGroup.Heading = grp.Key;
                    // The subheading comes from the stored record of the device named by the
                    // group's first action. If that lookup returns null, the subheading is null.
                    aGroup.SubHeading = App.Database.GetRecord<DeviceModel>(grp.First().DeviceId)?.DeviceDescription;
                    // Only ticked actions are listed, but a device whose actions are all unticked
                    // still gets a heading with no rows. For example, Lamp with pins 3 and 4,
                    // where only 3 is ticked, gives one group headed Lamp with one row.
                    aGroup.AddRange(grp.Where(d => d.IsSelected).ToList());
                    deviceActionGroups.Add(aGroup);
                }
                // The ListView is refreshed by replacing its source, because a plain List raises
                // no change notices.
                lvDeviceActions.ItemsSource = deviceActionGroups;
            }
        }

        /// <summary>
        /// Clearing the selection at once leaves no row highlighted and lets the same row be tapped
        /// again.
        /// </summary>
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            (sender as ListView).SelectedItem = null;
        }

        private void OnExpenderClicked(object sender, EventArgs args)
        {
            // The arrow points up while the actions are hidden and down while they are shown.
            if (pnlActions.IsVisible)
            {
                btnExpender.Text = Automation.Client.Views.Fonts.FontAwesome.FAAngleUp;
                pnlActions.IsVisible = false;
            }
            else
            {
                btnExpender.Text = Automation.Client.Views.Fonts.FontAwesome.FAAngleDown;
                pnlActions.IsVisible = true;
            }
        }
    }

    /// <summary>
    /// A list of actions that also carries a heading and a subheading, one per device, so it can
    /// serve as a group in a grouped ListView.
    /// </summary>
    public class DeviceActionGroup : List<EventAction>
    {
        public string Heading { get; set; }
        public string SubHeading { get; set; }
    }
}
