/*
 * Checks the start-up screen: after AppHost.ResetAsync the app must show a HubListPage whose
 * parent NavigationPage is Application.Current.MainPage, with a ListView found under lvHubs.
 */
using System.Threading.Tasks;
using Torbelix.Automation.Mobile.Client.Views;
using Xamarin.Forms;
using Xunit;

namespace Torbelix.Automation.Tests.Droid
{
    public class StartTests
    {
        [Fact]
        public async Task Start_ShowsTheHubListInANavigationPage()
        {
            await AppHost.ResetAsync();
            var page = await AppHost.WaitForPage<HubListPage>();
            Assert.IsType<NavigationPage>(page.Parent);
            Assert.Same(page.Parent, Application.Current.MainPage);
            Assert.NotNull(AppHost.Find<ListView>(page, "lvHubs"));
        }
    }
}
