/*
 * On appearing, clears the selected hub, resets the connection status to unknown, and replaces the
 * application's main page with a new navigation stack that starts at the hub list.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Torbelix.Automation.Mobile.Client.Views
{
	public partial class ExitPage : ContentPage
	{
		public ExitPage()
		{
			InitializeComponent();

		}
        protected override void OnAppearing()
        {
            base.OnAppearing();


            Automation.Client.App.SelecedHub = null;
            Automation.Client.App.ConnectionStatus = Automation.Client.ConnectionStatus.Unknown;

            Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new HubListPage());
        }
	}
}
