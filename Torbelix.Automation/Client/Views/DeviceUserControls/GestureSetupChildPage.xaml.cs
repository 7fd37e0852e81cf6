/*
 * Shows and edits the actions for a single gesture type, as one tab of the gesture setup page. The
 * constructor copies the given list into ActionsData, which the parent page reads when saving. The
 * add handler opens AddEditEventDeviceActions modally, waits for it to close and merges its
 * selected points into ActionsData, while the clear handler empties it. After each change
 * UpdateList rebuilds the pnlActions panel from scratch.
 */
using Torbelix.Automation.Pcl.Common.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Torbelix.Automation.Mobile.Client.Views;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Mobile.Client.Communication;
using Torbelix.Automation.Mobile.Client;
using Torbelix.Automation.Mobile.Client.Controls;
using Torbelix.Automation.Client.Views.Fonts;

namespace Torbelix.Automation.Client.Views.DeviceUserControls
{
    public partial class GestureSetupChildPage : ContentPage
    {
        public GestureType GestureType { get; }
        /// <summary>
        /// A new collection over the caller's items: adding or clearing here leaves the caller's
        /// list unchanged, but the item objects are the same, so updating an existing action also
        /// changes that object in the caller's list.
        /// </summary>
        public ObservableCollection<GestureActionInfo> ActionsData { get; private set; }
        public GestureSetupChildPage(GestureType gestureType, IList<GestureActionInfo> gestureActions)
        {
            InitializeComponent();
            GestureType = gestureType;
            ActionsData = new ObservableCollection<GestureActionInfo>(gestureActions);
            // The enum value prints by its name, so GestureType.Left gives "Add Left gesture
            // actions".
            lblSubTitle.Text = $"Add {gestureType} gesture actions";
            UpdateList();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private async void OnSetupGesturesClicked(object sender, EventArgs e)
        {
            var page = new AddEditEventDeviceActions();
            await Navigation.PushModalAsync(page);

            // PageClosedTask completes when the modal page closes; only a true result with a
            // selected device that has a Points collection leads to any change.
            var result = await page.PageClosedTask;

            if (result == true && page.SelectedModel != null && page.SelectedModel.Points != null)
            {
                var selectedDevice = page.SelectedModel;
                foreach (var point in page.SelectedModel.Points)
                {
                    if (point.IsSelected)
                    {
                        var eventAction = new GestureActionInfo()
                        {
                            DeviceId = selectedDevice.Id,
                            DeviceUniqueId = selectedDevice.UniqueId,
                            DevicePointId = point.Id,
                            DevicePointUniquePin = point.Pin,
                            OnOffState = point.State,
                            DimmLevel = point.DimmerSteps,
                            DevicePointType = point.PointType,
                            GestureType = this.GestureType,
                            PointName = point.Name,
                            DeviceName = selectedDevice.Name
                        };

                        // A point counts as already present when both DeviceUniqueId and
                        // DevicePointUniquePin match, so picking the same point twice updates it
                        // instead of adding a duplicate; only the state and level fields are
                        // overwritten.
                        var existingAction =
                            this.ActionsData.FirstOrDefault(a => a.DeviceUniqueId == eventAction.DeviceUniqueId &&
                                                                a.DevicePointUniquePin == eventAction.DevicePointUniquePin);
                        if (existingAction == null)
                        {
                            this.ActionsData.Add(eventAction);
                        }
                        else
                        {
                            existingAction.OnOffState = eventAction.OnOffState;
                            existingAction.DimmLevel = eventAction.DimmLevel;
                            existingAction.TemparatureLevel = eventAction.TemparatureLevel;
                        }
                    }
                }

                this.UpdateList();
            }
        }

        private void UpdateList()
        {
            pnlActions.Children.Clear();
            // GroupBy keeps first-appearance order: actions for devices A, B, A give an A header
            // with two rows, then a B header with one.
            var groups = ActionsData.GroupBy(a => a.DeviceName);
            foreach (var group in groups)
            {
                var devLbl = new StackLayout { Padding = new Thickness(20, 10), BackgroundColor = Color.FromHex("#1976D2") };
                devLbl.Children.Add(new Label { Text = group.Key, TextColor = Color.White });
                pnlActions.Children.Add(devLbl);

                foreach (var action in group)
                {
                    StackLayout sl = new StackLayout
                    {
                        Padding = new Thickness(20, 10),
                        Orientation = StackOrientation.Horizontal
                    };
                    sl.Children.Add(new FaLabel { Text = FontAwesome.FABolt });
                    sl.Children.Add(new Label { Text = $" {action.PointName}     {action.DisplayActionData}" });
                    pnlActions.Children.Add(sl);
                }
            }
        }

        /// <summary>
        /// Clearing SelectedItem removes the highlight, so the same row can be tapped again.
        /// </summary>
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var listView = (ListView)sender;
            listView.SelectedItem = null;
        }

        private async void OnClearGesturesClicked(object sender, EventArgs e)
        {
            // Empties only this tab's collection; the model list it was built from is untouched,
            // and a later save sends no actions for this gesture.
            ActionsData.Clear();

            UpdateList();
        }
    }
}
