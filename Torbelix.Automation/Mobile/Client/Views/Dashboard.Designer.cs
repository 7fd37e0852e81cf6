namespace Torbelix.Automation.Mobile.Client.Views {
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Internals;
    using Torbelix.Automation.Client;
    using Torbelix.Automation.Mobile.Client.Communication.Mqtt;
    using Torbelix.Automation.Mobile.Client.Models;
    using Torbelix.Automation.Pcl.Common.Discovery;
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    
    
    public class Dashboard : global::Xamarin.Forms.ContentPage {
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "0.0.0.0")]
        private global::Xamarin.Forms.ListView LvRooms;
        
        public Dashboard() {
            this.InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            var database = App.Database;
            var selectedHub = App.SelecedHub;
            if (selectedHub != null)
            {
                var rooms = database
                        .GetRecords<RoomModel>(r => r.HubModelId == selectedHub.Id)
                        .ToList();

                this.LvRooms.ItemsSource = rooms;
            }
        }

        private void HubDisc_HubInfoReceived(object sender, HubInfo e)
        {
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void OnRoomItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        async void OnRoomItemTapped(object o, ItemTappedEventArgs e)
        {
            var room = e.Item as RoomModel;
            if (room == null) return;

            await Navigation.PushAsync(
                new RoomDevicesPage()
                {
                    BindingContext = room
                });
        }

        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(Dashboard));
            this.LvRooms = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "LvRooms");
        }
    }
}
