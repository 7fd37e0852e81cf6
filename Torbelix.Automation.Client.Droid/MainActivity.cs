/*
 * Entry activity that sets the tab and toolbar layouts, starts Xamarin.Forms and hands the screen
 * to the shared App. It stays in portrait and handles size and rotation changes itself instead of
 * being recreated.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Torbelix.Automation.Client.Droid.Services;

namespace Torbelix.Automation.Client.Droid
{
    [Activity(Label = "Vantor Smart Home", Icon = "@drawable/icon", Theme = "@style/MainTheme", 
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Assigned first so the layouts are in place before the Forms activity is created and
            // the App is loaded.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            global::Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new App());
        }
    }
}
