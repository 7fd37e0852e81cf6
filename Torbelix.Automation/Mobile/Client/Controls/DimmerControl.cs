/*
 * Shows a percentage between two image buttons that step it down or up by 20, and raises
 * ValueChanged whenever the bindable Value actually changes. The buttons only write Value, and the
 * centred label reads it through a binding. The property-changed callback turns every change into
 * a ValueChanged event with the old and new values, whether it comes from the buttons, a binding
 * or code. The buttons keep their own changes inside 0 to 100, but Value itself accepts any int
 * set from outside.
 */
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace Torbelix.Automation.Mobile.Client.Controls
{
    public class DimmerControl : ContentView
    {
        #region Bindable properties

        /// <summary>
        /// The callback runs on each change of Value, and the equality and type checks let only a
        /// real change on a DimmerControl raise the event.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create<DimmerControl, int>(w => w.Value, 0,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                if (oldvalue == newvalue)
                    return;
                DimmerControl dimmerControl = bindable as DimmerControl;
                if (dimmerControl == null)
                    return;
                dimmerControl.RaiseValueChanged(new DimmerControlValueChangedEventArgs(oldvalue, newvalue));
            });

        #endregion

        public DimmerControl()
        {
            Init();
        }

        private void Init()
        {
            // Two equally weighted star columns around an auto column keep the label centred, with
            // one button on each side.
            Grid grid = new Grid
            {
                Padding = new Thickness(10, 2),
                BackgroundColor = Color.FromRgba(192,192,192, 20),
                ColumnDefinitions = 
                {
                    new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    },
                    new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Auto)
                    },
                    new ColumnDefinition()
                    {
                        Width = new GridLength(1, GridUnitType.Star)
                    },
                },
            };
            this.Content = grid;

            XLabs.Forms.Controls.ImageButton deceaseButton = new XLabs.Forms.Controls.ImageButton
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 50,
                HeightRequest = 36,
                BackgroundColor = Color.Transparent,
                Image = (FileImageSource) ImageSource.FromFile("decease_32.png"),
                ImageHeightRequest = 32,
                ImageWidthRequest = 32
            };
            deceaseButton.Clicked += OnDereaseButtonClicked;
            // Without a SetColumn call this button stays in column 0, on the left.
            grid.Children.Add(deceaseButton);

            XLabs.Forms.Controls.ImageButton increaseButton = new XLabs.Forms.Controls.ImageButton()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 50,
                HeightRequest = 36,
                BackgroundColor = Color.Transparent,
                Image = (FileImageSource)ImageSource.FromFile("increase_32.png"),
                ImageHeightRequest = 32,
                ImageWidthRequest = 32
            };
            Grid.SetColumn(increaseButton, 2);
            increaseButton.Clicked += OnIncreaseButtonClicked;
            grid.Children.Add(increaseButton);

            Label currentValueLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 32
            };
            // The binding uses this control as its source, so text such as "60%" follows every
            // change of Value without extra code.
            currentValueLabel.SetBinding(Label.TextProperty, new Binding() { Path = "Value", Source = this, StringFormat = "{0}%" });
            Grid.SetColumn(currentValueLabel, 1);
            grid.Children.Add(currentValueLabel);
        }

        private void OnIncreaseButtonClicked(object sender, System.EventArgs e)
        {
            // A step is applied only if the result stays at or below 100. From 80 it goes to 100,
            // while from 100 it would reach 120 and nothing happens. A Value set elsewhere to 50
            // climbs to 70 and then 90, then stops because 110 is rejected.
            var newValue = Value + 20;
            if (newValue <= 100)
            {
                Value = newValue;
            }
        }
        private void OnDereaseButtonClicked(object sender, System.EventArgs e)
        {
            // This mirrors the increase rule with 0 as the floor. From 50 it goes to 30 and then
            // 10, then -10 is rejected and the value stays at 10.
            var newValue = Value - 20;
            if (newValue >= 0)
            {
                Value = newValue;
            }
        }

        public event System.EventHandler<DimmerControlValueChangedEventArgs> ValueChanged;

        private void RaiseValueChanged(DimmerControlValueChangedEventArgs args)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            var handler = ValueChanged;
            if (handler != null) handler(this, args);
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }

    /// <summary>
    /// Event data for ValueChanged, holding the value before and after the change, both set once at
    /// construction.
    /// </summary>
    public class DimmerControlValueChangedEventArgs : System.EventArgs
    {
        public DimmerControlValueChangedEventArgs(int oldValue, int newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
        public int OldValue { get; private set; }
        public int NewValue { get; private set; }

    }
}
