/*
 * Turns an XLabs image button into a two-state toggle whose text, image, background and text color
 * follow a bool State. Each tap flips State, and the State property's change callback copies the
 * matching on or off values onto the button's own Text, Image, BackgroundColor and TextColor, then
 * raises StateChanged with the new state. The eight on/off properties are read only at that
 * moment, so changing one of them does not restyle the button until State next changes. State
 * changes that arrive through a binding take the same path as taps and also raise StateChanged.
 */
using System;
using System.Linq.Expressions;
using Xamarin.Forms;
using ImageButton = XLabs.Forms.Controls.ImageButton;

namespace Torbelix.Automation.Mobile.Client.Controls
{
    public class TorbelixToggleButton : ImageButton
    {
        #region Properties

        /// <summary>
        /// Xamarin.Forms runs this callback only when State actually changes, so with the default
        /// false the off-state look is not applied until the button has been switched on and back
        /// off; until then the button shows its plain Text, Image and colors.
        /// </summary>
        public static readonly BindableProperty StateProperty = BindableProperty.Create(
            (TorbelixToggleButton w) => w.State, false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                var button = bindable as TorbelixToggleButton;
                if (button == null) return;
                // Each value is applied only if it counts as set: non-blank text, a non-null
                // image, a color other than Transparent. Anything unset keeps what the button
                // shows now. For example, with OnStateBackgroundColor red and
                // OffStateBackgroundColor left Transparent, switching on turns the background red
                // and switching off leaves it red.
                if (newvalue)
                {
                    if (!string.IsNullOrWhiteSpace(button.OnStateText))
                    {
                        button.Text = button.OnStateText;
                    }
                    if(button.OnStateImage != null)
                    {
                        button.Image = button.OnStateImage;
                    }
                    // Transparent doubles as the unset marker, so a transparent on-state
                    // background or text color can never be applied here.
                    if (button.OnStateBackgroundColor != Color.Transparent)
                    {
                        button.BackgroundColor = button.OnStateBackgroundColor;
                    }
                    if (button.OnStateForegroundColor != Color.Transparent)
                    {
                        button.TextColor = button.OnStateForegroundColor;
                    }
                    
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(button.OffStateText))
                    {
                        button.Text = button.OffStateText;
                    }
                    if (button.OffStateImage != null)
                    {
                        button.Image = button.OffStateImage;
                    }
                    if (button.OffStateBackgroundColor != Color.Transparent)
                    {
                        button.BackgroundColor = button.OffStateBackgroundColor;
                    }
                    if (button.OffStateForegroundColor != Color.Transparent)
                    {
                        button.TextColor = button.OffStateForegroundColor;
                    }
                }

                // Raised after the look has been updated, so handlers already see the new text,
                // image and colors.
                button.RaiseStateChangedEvent(newvalue);
            });

        /// <summary>
        /// Defaults to empty, which the State callback treats as unset, so the button's text is
        /// left alone until a value is given.
        /// </summary>
        public static readonly BindableProperty OnStateTextProperty = BindableProperty.Create(
            (TorbelixToggleButton w) => w.OnStateText, string.Empty, BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {});

        public static readonly BindableProperty OffStateTextProperty = BindableProperty.Create(
            (TorbelixToggleButton w) => w.OffStateText, string.Empty, BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {});

        public static readonly BindableProperty OnStateImageProperty = BindableProperty.Create(
            (TorbelixToggleButton w) => w.OnStateImage, null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {});

        public static readonly BindableProperty OffStateImageProperty = BindableProperty.Create(
            (TorbelixToggleButton w) => w.OffStateImage, null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {});
        
        /// <summary>
        /// All four color properties default to Transparent, the same value the State callback
        /// takes to mean that no color was given.
        /// </summary>
        public static readonly BindableProperty OnStateBackgroundColorProperty = BindableProperty.Create(
            (TorbelixToggleButton w) => w.OnStateBackgroundColor, Color.Transparent, BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {});

        public static readonly BindableProperty OffStateBackgroundColorProperty = BindableProperty.Create(
            (TorbelixToggleButton w) => w.OffStateBackgroundColor, Color.Transparent, BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {});

        public static readonly BindableProperty OnStateForegroundColorProperty = BindableProperty.Create(
            (TorbelixToggleButton w) => w.OnStateForegroundColor, Color.Transparent, BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {});

        public static readonly BindableProperty OffStateForegroundColorProperty = BindableProperty.Create(
            (TorbelixToggleButton w) => w.OffStateForegroundColor, Color.Transparent, BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {});

        public bool State
        {
            get { return (bool)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        public string OnStateText
        {
            get { return (string)GetValue(OnStateTextProperty); }
            set { SetValue(OnStateTextProperty, value); }
        }

        public string OffStateText
        {
            get { return (string)GetValue(OffStateTextProperty); }
            set { SetValue(OffStateTextProperty, value); }
        }

        public FileImageSource OnStateImage
        {
            get { return (FileImageSource)GetValue(OnStateImageProperty); }
            set { SetValue(OnStateImageProperty, value); }
        }

        public FileImageSource OffStateImage
        {
            get { return (FileImageSource)GetValue(OffStateImageProperty); }
            set { SetValue(OffStateImageProperty, value); }
        }

        public Color OnStateBackgroundColor
        {
            get { return (Color)GetValue(OnStateBackgroundColorProperty); }
            set { SetValue(OnStateBackgroundColorProperty, value); }
        }

        public Color OffStateBackgroundColor
        {
            get { return (Color)GetValue(OffStateBackgroundColorProperty); }
            set { SetValue(OffStateBackgroundColorProperty, value); }
        }
        public Color OnStateForegroundColor
        {
            get { return (Color)GetValue(OnStateForegroundColorProperty); }
            set { SetValue(OnStateForegroundColorProperty, value); }
        }

        public Color OffStateForegroundColor
        {
            get { return (Color)GetValue(OffStateForegroundColorProperty); }
            set { SetValue(OffStateForegroundColorProperty, value); }
        }

        #endregion

        public TorbelixToggleButton()
        {
            Clicked += OnButtonClicked;
        }

        /// <summary>
        /// Only flips State; the restyling and the StateChanged event both come from the State
        /// property's change callback.
        /// </summary>
        private void OnButtonClicked(object sender, EventArgs e)
        {
            State = !State;
        }

        public event EventHandler<bool> StateChanged;

        /// <summary>
        /// Receives the new state from the State callback and does nothing when no handler is
        /// attached.
        /// </summary>
        private void RaiseStateChangedEvent(bool state)
        {
            if (StateChanged != null)
            {
                StateChanged(this, state);
            }
        }
    }
}
