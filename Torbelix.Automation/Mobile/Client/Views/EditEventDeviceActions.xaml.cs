/*
 * Shows a modal page listing one device's active points and reports whether it was closed with OK.
 * On appearing the device becomes the binding context, or the page pops itself if there is none. A
 * picker change rebuilds one view per active point from a template chosen by point type. Closing
 * completes PageClosedTask with the flag the buttons set.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Torbelix.Automation.Pcl.Common.Models;
using Torbelix.Automation.Mobile.Client.Models;

namespace Torbelix.Automation.Mobile.Client.Views
{
	/// <summary>
	/// Edit event device actions.
	/// </summary>
	public partial class EditEventDeviceActions : ContentPage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EditEventDeviceActions"/> class.
		/// </summary>
		public EditEventDeviceActions(DeviceModel deviceModel)
		{
			InitializeComponent();

			// Each page gets its own source, so a caller awaits PageClosedTask to learn the
			// outcome once the page is gone.
			tcs = new TaskCompletionSource<bool>();
			SelectedModel = deviceModel;
		}

		/// <summary>
		/// Result from the Page is hidden.
		/// </summary>
		/// <returns>The close task.</returns>
		public Task<bool> PageClosedTask
		{
			get
			{
				return tcs.Task;
			}
		}

		private bool hasResult;
		private TaskCompletionSource<bool> tcs{ get; set; }
		public DeviceModel SelectedModel{ get; private set; }
			
		/// <summary>
		/// Raises the appearing event.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();

			if (SelectedModel != null)
			{
				BindingContext = SelectedModel;
			}
			else
			{
				// Popping here still runs OnDisappearing, which completes the task with false
				// because no button set the flag.
				await Navigation.PopModalAsync();	
			}
		}
			
		private void PickDevices_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Clearing first stops views from an earlier selection from piling up, even when no
			// device is set.
			deviceContainer.Children.Clear();

			if (SelectedModel == null) 
				return;

			CreateViews();
		}

		private void CreateViews()
		{
			if (SelectedModel == null) 
				return;

			foreach (var deviceactionModel in SelectedModel.Points)
			{
				if (deviceactionModel == null)
					continue;

				if (!deviceactionModel.IsActive)
					continue;

				var view = GetDevicePointView(deviceactionModel);

				if (view == null)
					continue;

				deviceContainer.Children.Add(view);
			}
		}

		private View GetDevicePointView(DevicePointModel model)
		{
			DataTemplate template = null;

			// A point of any other type gets no template and so no view, and CreateViews skips it.
			if (model.PointType == DevicePointType.On_Off)
			{
				template = Resources["onOffSwitchDataTemplate"] as DataTemplate;
			}
			else if (model.PointType == DevicePointType.Dimmer)
			{
				template = Resources["dimmerSwitchDataTemplate"] as DataTemplate;
			}
			else if (model.PointType == DevicePointType.Wl_Dimmer)
			{
				template = Resources["wlDimmerSwitchDataTemplate"] as DataTemplate;
			}

			if (template == null)
				return null;

			// A template must wrap its content in a ViewCell; otherwise the point is left out.
			var viewCell = template.CreateContent() as ViewCell;
			if (viewCell == null)
				return null;

			var view = viewCell.View;
			if (view == null)
				return null;

			view.BindingContext = model;

			return view;
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			// Only the first disappearance reports a result; a later one leaves it as it is.
			tcs.TrySetResult(hasResult);
		}

		private void OnOkClicked(object sender, System.EventArgs args)
		{
			// The flag must be set before popping, because OnDisappearing reads it to complete the
			// task.
			hasResult = true;
			Navigation.PopModalAsync();
		}

		private void OnCancelClicked(object sender, System.EventArgs args)
		{
			hasResult = false;
			Navigation.PopModalAsync();
		}
	}
}
