/*
 * Lists the devices of the room bound as this page's BindingContext and, when one is tapped,
 * pushes a control page chosen by the device's DeviceType with that device as its binding context.
 * The list is reloaded from App.Database each time the page appears. Types without a dedicated
 * page fall back to RoomControllerPage. Exceptions in both the loading and the navigation steps
 * are swallowed without a message.
 */
using System;
using System.Linq;
using Torbelix.Automation.Client;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common.Models;
using Torbelix.Automation.Mobile.Client.Views;
using Torbelix.Automation.Client.Views.DeviceUserControls;

using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views
{
	public partial class RoomDevicesPage : ContentPage
	{
		public RoomDevicesPage()
		{
			InitializeComponent();
		}

		protected override async void OnAppearing()
		{
			try
			{
				base.OnAppearing();
				var svc = App.Database;
				// The caller must set BindingContext to a RoomModel before the page appears;
				// otherwise the list keeps its previous items.
				var room = this.BindingContext as RoomModel;
				if (room != null)
				{
					var devices = svc.GetRoomDevices(room);
					// ToList gives the list view a fixed snapshot, and because this runs on every
					// appearance the list is re-read after returning from a pushed device page.
					LvDevices.ItemsSource = devices.ToList();
				}
			}
			catch (Exception) { }
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}

		private void OnRoomItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
		}

		private async void OnRoomItemTapped(object o, ItemTappedEventArgs e)
		{
			try
			{
				DeviceModel selected = e.Item as DeviceModel;
				if (selected != null)
				{
					// For example, an ESP_SmokeDetector device opens SmokeDetectorDeviceControl,
					// while any type not tested in this chain opens RoomControllerPage.
					if (selected.DeviceType == DeviceType.ESP_AC_Thermostat)
					{
						await this.Navigation.PushAsync(new ThermostatDeviceControl()
						{
							BindingContext = selected
						});
					}
					else if (selected.DeviceType == DeviceType.ESP_LaserDevice)
					{
						await this.Navigation.PushAsync(new LaserDeviceControl()
						{
							BindingContext = selected
						});
					}
					else if (selected.DeviceType == DeviceType.ESP_GasLeakageDetector)
					{
						await this.Navigation.PushAsync(new GasDetectorDeviceControl()
						{
							BindingContext = selected
						});
					}
					else if (selected.DeviceType == DeviceType.ESP_SmokeDetector)
					{
						await this.Navigation.PushAsync(new SmokeDetectorDeviceControl()
						{
							BindingContext = selected
						});
					}
                    else if(selected.DeviceType == DeviceType.GestureSensor)
                    {
                        // This page is the only one here that also receives the device through its
                        // constructor, besides BindingContext.
                        await this.Navigation.PushAsync(new GestureDeviceControl(selected)
                        {
                            BindingContext = selected
                        });
                    }
					else
					{
						await this.Navigation.PushAsync(new RoomControllerPage()
						{
							BindingContext = selected
						});
					}
				}
			}
			catch (Exception) { }
		}
	}
}
