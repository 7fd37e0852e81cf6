/*
 * Lists the rooms of the selected hub and opens RoomEditorPage to add or edit a room. The list is
 * reloaded from App.Database every time the page appears, so changes saved in the editor show once
 * it pops. The add toolbar item pushes an editor bound to a new RoomModel. The edit action marks
 * the chosen room as not new before pushing it. Deleting removes the room and detaches its
 * devices.
 */
using System;
using System.Linq;


using Torbelix.Automation.Client;
using Torbelix.Automation.Mobile.Client.Models;

using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views
{
    public partial class RoomList : ContentPage
    {
        public RoomList()
        {
            InitializeComponent();
			// Each platform branch builds its own add item, with text only on Android and an icon
			// on iOS and Windows.
			ToolbarItem addButton = null;
            if( Device.OS == TargetPlatform.Android )
            {
                addButton = new ToolbarItem("+", null, () =>
                {
                    var room = new RoomModel();
                    var page = new RoomEditorPage { BindingContext = room };
                    Navigation.PushAsync(page);

                });
            }

            if(Device.OS == TargetPlatform.iOS)
            {
				addButton = new ToolbarItem("+", "add", () =>
                {
                    var room = new RoomModel();
                    var page = new RoomEditorPage { BindingContext = room };
                    Navigation.PushAsync(page);
                });
            }

            if(Device.OS == TargetPlatform.Windows || Device.OS == TargetPlatform.WinPhone)
            {
				addButton = new ToolbarItem("Add", "add.png", () =>
                {
                    var room = new RoomModel();
                    var page = new RoomEditorPage { BindingContext = room };
                    Navigation.PushAsync(page);
                });
            }

            ToolbarItems.Add( addButton );
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var database = App.Database;
            var selectedHub = App.SelecedHub;
			var rooms = database.GetAllRooms( selectedHub );

			LvRooms.ItemsSource = rooms.ToList();
        }

        public void OnEditRoom(object sender, EventArgs e)
        {
            var roomModel = (sender as MenuItem).CommandParameter as RoomModel;
            if (roomModel == null)
                return;
            // With IsNew false, the editor's save reports an update rather than an addition.
            roomModel.IsNew = false;
            var page = new RoomEditorPage { BindingContext = roomModel };
            Navigation.PushAsync(page);
        }

        public void OnDeleteRoom(object sender, EventArgs e)
        {
            var roomModel = (sender as MenuItem).CommandParameter as RoomModel;
            if (roomModel == null)
                return;
            var dataStore = App.Database;
            
            // The list is re-queried only after a successful delete; the room's devices are
            // detached (RoomId 0), so they can join another room.
            if (dataStore.DeleteRecord(roomModel))
            {
                foreach (var device in dataStore.GetRecords<DeviceModel>(d => d.RoomId == roomModel.Id))
                {
                    device.RoomId = 0;
                    dataStore.UpdateRecord(device);
                }
                // The query uses the hub selected at this moment, matching what OnAppearing loads.
                var rooms = dataStore.GetAllRooms(App.SelecedHub);
                  
                LvRooms.ItemsSource = rooms.ToList();
            }
        }
    }
}
