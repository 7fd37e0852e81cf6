/*
 * A tabbed page whose tabs all come from its XAML, loaded by InitializeComponent.
 */
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views
{
    public partial class SettingsTabPage : TabbedPage
    {
        public SettingsTabPage()
        {
            InitializeComponent();
        }
    }
}
