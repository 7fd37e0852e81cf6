/*
 * Lets the user pick one device, shows its active points as switch views, and tells the page that
 * opened it whether the choice was confirmed. The device map is read once when the page is built.
 * The picker is filled from that map the first time the page appears, and each picker change
 * rebuilds the point views for the chosen device. OK or Cancel records the outcome and pops the
 * modal. The disappearance that follows completes PageClosedTask with that outcome, and the caller
 * then reads SelectedModel.
 */
using Torbelix.Automation.Client.Data;
using Torbelix.Automation.Mobile.Client.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views
{
    public partial class AddEditEventDeviceActions : ContentPage
    {
        /// <summary>
        /// Stays false unless OK is pressed, so leaving by Cancel or any other route reports false.
        /// </summary>
        bool hasResult = false;
        private IDictionary<int, DeviceModel> _deviceDictionary;
        public AddEditEventDeviceActions()
        {
            InitializeComponent();
            // Created in the constructor so a caller can await PageClosedTask straight after
            // pushing the page.
            Tcs = new TaskCompletionSource<bool>();

            _deviceDictionary = DevicesHelper.GetDevicesDictionary();
        }
        /// <summary>
        /// Completes when the page first disappears, and is true only if OK was pressed.
        /// </summary>
        public Task<bool> PageClosedTask
        {
            get { return Tcs.Task; }
        }

        TaskCompletionSource<bool> Tcs { get; set; }

        public DeviceModel SelectedModel
        {
            get;
            private set;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The picker is filled on the first appearance only; the page shown again after
            // another page covered it keeps its rows and its single handler.
            if (pickDevices.Items.Count > 0)
                return;

            if (_deviceDictionary != null)
            {
                // Keys 0 through Count-1 are read in order, and the selection handler later uses
                // the picker index as a key into the same map.
                for (int i = 0; i < _deviceDictionary.Count; i++)
                {
                    if (_deviceDictionary[i] != null)
                    {
                        pickDevices.Items.Add(_deviceDictionary[i].Name);
                    }
                }

                pickDevices.SelectedIndexChanged += PickDevices_SelectedIndexChanged;
            }
            else
            {
                // With no device map there is nothing to choose, so the modal closes at once and
                // reports false, because hasResult is still false.
                await Navigation.PopModalAsync();
            }
        }
        private void PickDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Views from the previous device are removed first, so a deselection leaves the
            // container empty.
            deviceContainer.Children.Clear();
            if (_deviceDictionary == null)
                return;

            int selectedIndex = pickDevices.SelectedIndex;
            if (selectedIndex < 0)
                return;

            this.SelectedModel = _deviceDictionary[selectedIndex];

            CreateViews();
        }

        private void CreateViews()
        {
            if (SelectedModel == null)
                return;

            foreach (var item in SelectedModel.Points)
            {
                if (item != null && item.IsActive)
                {
                    // Point types with no matching template produce null and are left out.
                    var view = this.GetDevicePointView(item as DevicePointModel);
                    if (view != null)
                        deviceContainer.Children.Add(view);
                }
            }
        }

        private View GetDevicePointView(DevicePointModel model)
        {
            DataTemplate template = null;
            if (model.PointType == Pcl.Common.Models.DevicePointType.On_Off)
            {
                template = Resources["onOffSwitchDataTemplate"] as DataTemplate;
            }
            else if (model.PointType == Pcl.Common.Models.DevicePointType.Dimmer)
            {
                template = Resources["dimmerSwitchDataTemplate"] as DataTemplate;
            }
            else if (model.PointType == Pcl.Common.Models.DevicePointType.Wl_Dimmer)
            {
                template = Resources["wlDimmerSwitchDataTemplate"] as DataTemplate;
            }
            if (template == null)
                return null;


            // Each template must wrap its content in a ViewCell, and only the inner View is added.
            // It is bound to the point model, so the template's bindings resolve against that
            // point.
            var cell = template.CreateContent() as ViewCell;
            if (cell == null || cell.View == null)
                return null;

            var view = cell.View;
            view.BindingContext = model;
            return view;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Only the first disappearance reports a result; a later one leaves it as it is.
            Tcs.TrySetResult(hasResult);
        }

        void OnOkClicked(object sender, EventArgs args)
        {
            // Set before the pop so that the disappearance the pop causes reports true.
            hasResult = true;
            Navigation.PopModalAsync();
        }

        void OnCancelClicked(object sender, EventArgs args)
        {
            hasResult = false;
            Navigation.PopModalAsync();
        }
    }


}
