using System;
using System.Threading.Tasks;
using Torbelix.Automation.Mobile.Client.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torbelix.Automation.Mobile.Client.Views
{
    public partial class DeviceEditorPage : ContentPage
    {
        /// <summary>
        /// The has result.
        /// </summary>
        private bool hasResult = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Torbelix.Automation.Mobile.Client.Views.DeviceEditorPage"/> class.
        /// </summary>
        public DeviceEditorPage()
        {
            // The completion source is created once per page instance, so each page can report a
            // single result; a new page is needed for every dialog shown.
            InitializeComponent();
            this.tcs = new TaskCompletionSource<bool>();
        }

        /// <summary>
        /// Gets the page closed task.
        /// </summary>
        /// <value>The page closed task.</value>
        public Task<bool> PageClosedTask {
            // Callers await this task after pushing the page modally; it completes with true for
            // OK and false for cancel or any other way of leaving the page.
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
            // Device points are added in code from the page's data template because the container
            // is not a bound list; without a DeviceModel or its points the page stays empty.
            var curViewModel = BindingContext as DeviceModel;
            if (curViewModel == null || curViewModel.Points == null) return;

            // The container is cleared first, so a second appearance shows each point once.
            this.devicePointContainer.Children.Clear();
            foreach (var point in curViewModel.Points) {
                var viewCell = (Resources ["deviePointDataTemplate"] as DataTemplate).CreateContent() as ViewCell;
                if (viewCell != null && viewCell.View != null) {
                    viewCell.View.BindingContext = point;
                    this.devicePointContainer.Children.Add (viewCell.View);
                }

            }		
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

            // Only the first disappearance reports a result; a later one (the page shown again
            // after another page covered it) leaves the reported result as it is.
            this.tcs.TrySetResult(this.hasResult);
        }

        /// <summary>
        /// Ons the ok clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        void OnOkClicked(object sender, EventArgs args)
        {
            // The flag must be set before popping, because popping triggers OnDisappearing, which
            // reads it to complete the task.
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
            // Cancel sets false explicitly so the result does not depend on an earlier OK press.
            this.hasResult = false;
            this.Navigation.PopModalAsync();
        }
    }
}
