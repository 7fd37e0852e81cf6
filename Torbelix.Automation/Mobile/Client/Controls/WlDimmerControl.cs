/*
 * Provides a percentage dimmer: a three-column grid with a decrease button, a label showing Value
 * followed by a percent sign, and an increase button. The buttons change Value in steps of 25 and
 * only apply a step that stays within 0 to 100. Every actual change of Value, whether from a
 * button or from a binding, raises ValueChanged with the old and new numbers.
 */
using System;
using Xamarin.Forms;
using ImageButton = XLabs.Forms.Controls.ImageButton;

namespace Torbelix.Automation.Mobile.Client.Controls
{
    public class WlDimmerControl : ContentView
    {
        #region Properties

        /// <summary>
        /// With OneWay as the default mode, button presses are not pushed back to a bound source;
        /// callers learn about them through ValueChanged.
        /// </summary>
        public static readonly BindableProperty ValueProperty = BindableProperty.Create<WlDimmerControl, int>(w => w.Value, 0, defaultBindingMode: BindingMode.OneWay, propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                // Returning on equal values means ValueChanged only fires when the number actually
                // differs.
                if (oldvalue == newvalue)
                    return;

                var dimmerControl = bindable as WlDimmerControl;
                if (dimmerControl == null) return;

                dimmerControl.RaiseValueChanged(new DimmerControlValueChangedEventArgs(oldvalue, newvalue));
            });

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        #endregion
        #region Events

        public event EventHandler<DimmerControlValueChangedEventArgs> ValueChanged;

        private void RaiseValueChanged(DimmerControlValueChangedEventArgs args)
        {
            // Copying the delegate to a local before the null check keeps the call from failing if
            // the last handler unsubscribes in between.
            var handler = ValueChanged;

            if (handler != null)
                handler(this, args);
        }

        #endregion
        public WlDimmerControl()
        {
            Init();
        }

        private void Init()
        {
            // The background alpha of 20 out of 255 makes the gray strip only faintly visible.
            var grid = new Grid()
            {
                Padding =  new Thickness(10, 2),
                BackgroundColor = Color.FromRgba(192,192,192,20)

            };
            // The Auto columns at both ends size to the buttons, and the Star column in the middle
            // takes the remaining width for the value label.
            grid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width  = new GridLength(1, GridUnitType.Auto)
            });

            grid.ColumnDefinitions.Add( new ColumnDefinition()
            {
                Width  = new GridLength(1, GridUnitType.Star)
            });
            grid.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1, GridUnitType.Auto)
            });

            Content = grid;

            #region -
            // No Grid.Column is set, so this button falls into column 0 by default.
            var decreaseButton = new ImageButton()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 50,
                HeightRequest = 36,
                BackgroundColor = Color.Transparent,
                Image = (FileImageSource)ImageSource.FromFile("decease_32.png"),
                ImageHeightRequest = 32,
                ImageWidthRequest = 32,
            };
            decreaseButton.Clicked += OnDereaseButtonClicked;
            
            grid.Children.Add(decreaseButton);
            #endregion

            #region Add + button
            var increaseButton = new ImageButton()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 50,
                HeightRequest = 36,
                BackgroundColor = Color.Transparent,
                Image = (FileImageSource)ImageSource.FromFile("increase_32.png"),
                ImageHeightRequest = 32,
                ImageWidthRequest = 32,                
            };

            // Column 2 puts this button at the right end, opposite the decrease button.
            increaseButton.SetValue(Grid.ColumnProperty,2);
            increaseButton.Clicked += OnIncreaseButtonClicked;
            grid.Children.Add(increaseButton);

            #endregion

            #region Current Value Label
            var valueLabel = new Label()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 32,
            };

            // Using this control as the binding source keeps the label in sync with Value whatever
            // BindingContext the page assigns; StringFormat turns 75 into "75%".
            valueLabel.SetBinding(Label.TextProperty, new Binding()
            {
                Path = "Value",
                Source = this,
                StringFormat = "{0}%"
            });

            valueLabel.SetValue(Grid.ColumnProperty, 1);
            grid.Children.Add(valueLabel);
            #endregion

        }

        private void OnIncreaseButtonClicked(object sender, EventArgs e)
        {
            // Example: at 75 the step gives 100, which is applied; at 100 it gives 125 and Value
            // stays put; at 90, set through a binding, 115 is rejected, so the press is ignored
            // rather than clamped.
            var temp = Value + 25;

            if (temp <= 100)
            {
                Value = temp;
            }
        }

        private void OnDereaseButtonClicked(object sender, EventArgs e)
        {
            // Example: at 25 the step gives 0, which is applied; at 10, set through a binding, the
            // result is −15, so the press changes nothing.
            var temp = Value - 25;

            if (temp >= 0)
            {
                Value = temp;
            }

           
        }
    }
}
