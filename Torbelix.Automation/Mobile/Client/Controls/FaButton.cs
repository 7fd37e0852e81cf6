/*
 * Three thin subclasses of Label, Button and the XLabs ImageButton; only FaButton changes
 * anything, setting black text by default.
 */
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Controls
{
    public class FaLabel:Label
    {
        public FaLabel()
        {
        }
    }
    public class FaButton : Button
    {
        public FaButton()
        {
            TextColor = Color.Black;
        }
    }
    public class FaImageButton : XLabs.Forms.Controls.ImageButton
    {
        public FaImageButton()
        {
        }
    }
}
