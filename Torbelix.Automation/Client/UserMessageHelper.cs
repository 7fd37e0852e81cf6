using Xamarin.Forms;

namespace Torbelix.Automation.Client
{
    /// <summary>
    /// Short notices to the user, shown by the platform's IToastHelper.
    /// </summary>
    public static class UserMessageHelper
    {
        public static void ShowToast(string text)
        {
            DependencyService.Get<IToastHelper>()?.ShowToast(text);
        }
    }
}
