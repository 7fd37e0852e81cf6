using Android.Widget;
using Xamarin.Forms;
[assembly: Xamarin.Forms.Dependency(typeof(Torbelix.Automation.Client.Droid.ToastHelper))]

namespace Torbelix.Automation.Client.Droid
{
    /// <summary>
    /// Shows the text as a short Android toast, on the main thread, since callers may be on a
    /// broker's thread.
    /// </summary>
    public class ToastHelper : IToastHelper
    {
        public void ShowToast(string text)
        {
            Device.BeginInvokeOnMainThread(() =>
                Toast.MakeText(Android.App.Application.Context, text, ToastLength.Short).Show());
        }
    }
}
