/*
 * A splash screen page built from its XAML; appearing only runs the base behaviour.
 */
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views
{
    public partial class Splash : ContentPage
    {
        public Splash()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
