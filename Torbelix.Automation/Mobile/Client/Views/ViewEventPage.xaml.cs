using Torbelix.Automation.Pcl.Common.Models;
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views
{
    /// <summary>
    /// Shows one event from the event list, read-only.
    /// </summary>
    public partial class ViewEventPage : ContentPage
    {
        public ViewEventPage(EventModelInfo eventModelInfo)
        {
            InitializeComponent();

            BindingContext = eventModelInfo;
        }
    }
}
