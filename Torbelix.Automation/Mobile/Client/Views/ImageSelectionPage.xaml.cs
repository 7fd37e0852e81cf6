using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Torbelix.Automation.Mobile.Client.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torbelix.Automation.Mobile.Client.Views
{
    public partial class ImageSelectionPage : ContentPage
    {
        /// <summary>
        /// The has result.
        /// </summary>
        private bool hasResult = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Torbelix.Automation.Mobile.Client.Views.ImageSelectionPage"/> class.
        /// </summary>
        public ImageSelectionPage()
        {
            InitializeComponent();
            // One completion source per instance, so each picker page yields exactly one result.
            tcs = new TaskCompletionSource<bool>();
        }

        /// <summary>
        /// Gets the page closed task.
        /// </summary>
        /// <value>The page closed task.</value>
        public Task<bool> PageClosedTask {
            // Awaited by the caller after a modal push; true only when OK closed the page.
            get {
                return tcs.Task;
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
            // Anything other than a sequence of ImageSelectionItem leaves the gallery with a null
            // source and nothing to pick.
            var curViewModel = BindingContext as IEnumerable<ImageSelectionItem>;
            this.imageGallery.ItemsSource = curViewModel;
        }

        /// <summary>
        /// Ons the disappearing.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Runs on every close, including back navigation, so the caller is never left waiting;
            // it would throw if the page disappeared twice.
            tcs.SetResult(hasResult);
        }

        /// <summary>
        /// Ons the ok clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        void OnOkClicked(object sender, EventArgs args)
        {
            // Must precede the pop because OnDisappearing reads this flag to complete the task.
            hasResult = true;
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Ons the cancel clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        void OnCancelClicked(object sender, EventArgs args)
        {
            hasResult = false;
            Navigation.PopModalAsync();
        }
    }
}
