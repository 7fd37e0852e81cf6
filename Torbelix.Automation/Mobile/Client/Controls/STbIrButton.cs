/*
 * Adds a bindable ButtonType property to both the text button and the image button, so each
 * instance can carry an STbIrButtonType that callers or bindings set and read. The two classes
 * repeat the same property, each registered on its own type. Its default is the enum's default
 * value, and neither class reads it itself.
 */
using Torbelix.Automation.Pcl.Common.IR.STB;
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Torbelix.Automation.Mobile.Client.Controls
{
    public class STbIrButton : FaButton
    {
        #region Bindable properties

        public static readonly BindableProperty ButtonTypeProperty = BindableProperty.Create<STbIrButton, STbIrButtonType>(w => w.ButtonType, default(STbIrButtonType));

        #endregion

        public STbIrButtonType ButtonType
        {
            get { return (STbIrButtonType)GetValue(ButtonTypeProperty); }
            set { SetValue(ButtonTypeProperty, value); }
        }
    }

    public class STbIrImageButton : FaImageButton
    {
        #region Bindable properties

        public static readonly BindableProperty ButtonTypeProperty = BindableProperty.Create<STbIrImageButton, STbIrButtonType>(w => w.ButtonType, default(STbIrButtonType));

        #endregion

        public STbIrButtonType ButtonType
        {
            get { return (STbIrButtonType)GetValue(ButtonTypeProperty); }
            set { SetValue(ButtonTypeProperty, value); }
        }
    }
}
