/*
 * Switches a TextView to the bundled icon font asset, but only when its text is exactly one
 * character at or above 0xF000.
 */
using Android.Widget;
using Xamarin.Forms;


namespace Torbelix.Automation.Client.Droid.Renderer
{
    static class AwesomeUtil
    {
        public static void CheckAndSetTypeFace(TextView view) {
            if (view.Text.Length == 0) return;

            var icon = view.Text;
            if (icon.Length > 1 || icon[0] < 0xF000)  return;
            var tf = Android.Graphics.Typeface.CreateFromAsset(Forms.Context.ApplicationContext.Assets, "fontawesome-webfont.ttf");

            view.Typeface = tf;
        }
    }
}
