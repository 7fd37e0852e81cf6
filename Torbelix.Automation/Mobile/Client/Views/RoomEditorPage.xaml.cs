/*
 * Edits one room, whose RoomModel arrives as the page's BindingContext, and shows its devices in
 * LvRoomDevices. The save toolbar item checks the name and rejects duplicates, then stores the
 * room under App.SelecedHub through App.Database and pops the page. Adding devices, choosing the
 * room image and editing a device each open a modal page and await its PageClosedTask. They act
 * only when that task yields true. When devices are added or removed, a new list is assigned to
 * roomModel.Devices, and the ListView source is reset to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torbelix.Automation.Client;
using Torbelix.Automation.Mobile.Client.Models;

using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views
{
    public partial class RoomEditorPage : ContentPage
    {
        public RoomEditorPage()
        {
            InitializeComponent();
            // Each platform branch builds its own save item: Android gets text only, while iOS and
            // Windows also get an icon.
            ToolbarItem btnSave = null;
            if( Device.OS == TargetPlatform.Android )
            {
                btnSave = new ToolbarItem("save", null, () =>
                {
                    OnSave();
                });
            }

            if(Device.OS == TargetPlatform.iOS)
            {
                btnSave = new ToolbarItem("save", "ok", () =>
                {
                    OnSave();
                });
            }

            if(Device.OS == TargetPlatform.Windows || Device.OS == TargetPlatform.WinPhone)
            {
                btnSave = new ToolbarItem("Save", "ok.png", () =>
                {
                    OnSave();
                });
            }
            ToolbarItems.Add(btnSave);
        }

        /// <summary>
        /// The list is rebound each time the page shows, so it reflects the room's devices after a
        /// pushed page pops.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            var roomModel = BindingContext as RoomModel;
            LvRoomDevices.ItemsSource = roomModel.Devices;
        }

        /// <summary>
        /// Returns silently when there is no selected hub, no RoomModel binding or no database.
        /// Only an empty name or a duplicate name shows a toast.
        /// </summary>
        private async void OnSave()
        {
            HubModel selectedHub = App.SelecedHub;
            if( selectedHub == null)
                return;
            var roomModel = this.BindingContext as RoomModel;

            if (roomModel == null)
                return;
            
            // The hub id is assigned before validation, so the model keeps it even when the save
            // is rejected below.
            roomModel.HubModelId = selectedHub.Id;
            var dataStore = App.Database;
            if( dataStore == null)
                return;
            
            if (String.IsNullOrWhiteSpace(roomModel.Name))
            {
                UserMessageHelper.ShowToast("Invalid room name!");
                return;
            }
            
            // The match ignores case and surrounding spaces and excludes this room by Id. For
            // example, " Kitchen" collides with another room's "KITCHEN", but re-saving the same
            // room does not collide with itself.
            var enitityWithSameName = dataStore.GetRecord<RoomModel>(r => r.Name != null && r.Id!= roomModel.Id && r.Name.Trim().ToUpper() == roomModel.Name.Trim().ToUpper());
            if( enitityWithSameName != null)
            {
                UserMessageHelper.ShowToast("Room already exists!");
                return;
            }

            // If SaveRoom fails, the page stays open and no message is shown.
            if (!dataStore.SaveRoom(roomModel))
                return;
            if( roomModel.IsNew )
                UserMessageHelper.ShowToast("New Room added successfully");
            else
                UserMessageHelper.ShowToast("Room updated successfully");

            await Navigation.PopAsync();
        }
     
        private async void OnAddDevicesClicked( object sender, EventArgs args)
        {
            var roomModel = BindingContext as RoomModel;
            HubModel selectedHub = App.SelecedHub;
            if (selectedHub == null)
                return;


            var deviceList = App.Database.GetAllDevices(selectedHub, true);
            // The modal page gets the same list instance, so the IsSelected flags set there are
            // read below once PageClosedTask returns true.
            var page = new DeviceList{ BindingContext= deviceList };
            
            await Navigation.PushModalAsync(page);

            var result = await page.PageClosedTask;
            if( result)
            {
                // Works on a copy so the new list can be assigned back to Devices; selected
                // devices already in the room are not appended again.
                var rooomDevices = roomModel.Devices != null? roomModel.Devices.ToList() : new List<DeviceModel>();
                // For example, if the room holds devices 1 and 2 and the user selects 2 and 3,
                // only 3 is appended, giving 1, 2, 3.
                var selectedDevices = deviceList.Where(d => d.IsSelected && !rooomDevices.Any(r => r.Id == d.Id)).ToList();
                rooomDevices.AddRange(selectedDevices);
                LvRoomDevices.ItemsSource = rooomDevices;
                roomModel.Devices = rooomDevices;
            }
        }

        /// <summary>
        /// Clearing the selection keeps the tapped row from staying highlighted and lets the same
        /// row raise the event again.
        /// </summary>
        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
             ((ListView)sender).SelectedItem = null;
        }


        async void OnRoomImageButtonClicked(object sender, EventArgs e)
        {
            var roomImages = Controls.RoomImages.GetAvailableRoomImages();
            var page = new ImageSelectionPage{ BindingContext = roomImages };
            await Navigation.PushModalAsync(page);
            var result = await page.PageClosedTask;
            if (result)
            {
                // The first selected image wins. With none selected, RoomImage is left unchanged.
                var selectedImage = roomImages.FirstOrDefault(i => i.IsSelected);
                if (selectedImage == null)
                    return;
                var roomModel = BindingContext as RoomModel;
                if (roomModel != null)
                {
                    roomModel.RoomImage = selectedImage.ImageSource;
                }
            }
        }

        public async void OnEditRoomDevice(object sender, EventArgs e)
        {
            var roomModel = BindingContext as RoomModel;
            var item = sender as BindableObject;
            if (item == null)
                return;
            // The row that raised the event carries its DeviceModel as its BindingContext.
            var deviceModel = item.BindingContext as DeviceModel;
            var page = new DeviceEditorPage{ BindingContext = deviceModel };
            await Navigation.PushModalAsync(page);
            var result = await page.PageClosedTask;
            if (result)
            {
                // The device is written to the database at once, apart from the room save. A fresh
                // copy of Devices is bound so the ListView redraws the edited row.
                App.Database.UpdateDevice(deviceModel, true);
                var rooomDevices = roomModel.Devices.ToList();
                LvRoomDevices.ItemsSource = rooomDevices;

            }
        }

        public void OnDeleteRoomDevice(object sender, EventArgs e)
        {
            var roomModel = BindingContext as RoomModel;
            var deviceModel = (sender as MenuItem).CommandParameter as DeviceModel;
            if (deviceModel == null)
                return;

            var databse = App.Database;
            // Detaching is stored immediately, not at room save. The in-memory list changes only
            // if UpdateRecord succeeds.
            deviceModel.RoomId = 0;
            deviceModel.IsSelected = false;
            if (databse.UpdateRecord(deviceModel))
            {
                var roomDevices = roomModel.Devices.ToList();
                roomDevices.Remove(deviceModel);
                roomModel.Devices = roomDevices;
                LvRoomDevices.ItemsSource = roomDevices;
            }
        }
    }
}
