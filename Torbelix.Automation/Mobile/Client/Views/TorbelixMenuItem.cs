using System;
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views
{
    /// <summary>
    /// Simple class to carry basic information for Menu Items
    /// </summary>
    public class TorbelixMenuItem
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title  { get; set; }

        /// <summary>
        /// Gets or sets the name of the image.
        /// </summary>
        /// <value>The name of the image.</value>
        public string ImageName  { get; set; }

        /// <summary>
        /// Gets or sets the type of the target page.
        /// </summary>
        /// <value>The type of the target page.</value>
        public Type TargetPageType  { get; set; }
    }
}
