using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Torbelix.Automation.Mobile.Client.Models;

namespace Torbelix.Automation.Mobile.Client.Views
{
    public partial class DeviceList : ContentPage
    {
        /// <summary>
        /// The has result.
        /// </summary>
        private bool hasResult = false;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:Torbelix.Automation.Mobile.Client.Views.DeviceList"/> class.
        /// </summary>
        public DeviceList()
        {
            InitializeComponent();
            // One completion source per page instance; the page reports one OK or cancel result
            // and cannot be reused for a second selection.
            this.tcs = new TaskCompletionSource<bool>();
        }

        /// <summary>
        /// Gets the page closed task.
        /// </summary>
        /// <value>The page closed task.</value>
        public Task<bool> PageClosedTask {
            // Completes when the page disappears: true after OK, false after cancel, back
            // navigation or any other close.
            get {
                return this.tcs.Task;
            }
        }

        /// <summary>
        /// Gets or sets the tcs.
        /// </summary>
        /// <value>The tcs.</value>
        private TaskCompletionSource<bool> tcs { get; set; }

        /// <summary>
        /// Ons the appearing.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The binding context must be a sequence of DeviceModel; if it is null or of another
            // type, ToList throws here. The list is copied so the view does not track later
            // changes to the source.
            var curViewModel = BindingContext as IEnumerable<DeviceModel>;
            this.LvDevices.ItemsSource = curViewModel.ToList();
        }

        /// <summary>
        /// Raises the item selected event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event args.</param>
        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Ons the disappearing.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Completing the task here means every way of closing the page ends the await; a
            // second disappearance leaves the first result as it is.
            this.tcs.TrySetResult(this.hasResult);
        }

        /// <summary>
        /// Ons the ok clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        void OnOkClicked(object sender, EventArgs args)
        {
            // Set before popping, since popping runs OnDisappearing, which publishes this value.
            this.hasResult = true;
            this.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Ons the cancel clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        void OnCancelClicked(object sender, EventArgs args)
        {
            this.hasResult = false;
            this.Navigation.PopModalAsync();
        }
    }
}
