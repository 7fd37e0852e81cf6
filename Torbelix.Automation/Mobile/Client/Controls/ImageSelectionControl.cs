/*
 * Shows an image button with a small check image overlaid at its lower left, and toggles a
 * selected flag on each tap. The button's picture comes from the Image property through a binding
 * to the control itself. The check image's visibility is bound to IsSelecetd, and changing
 * IsSelecetd also tints the whole grid. A tap flips IsSelecetd first, so the tint and check mark
 * are already updated when ImageSelectionChanged reports the new value.
 */
using System;
using System.Linq.Expressions;
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Controls
{
    public class ImageSelectionControl : Grid
    {
        private readonly Button _roomImageButton;
        private readonly Image _selectionImage;

        public static readonly BindableProperty ImageProperty = BindableProperty.Create(
            (ImageSelectionControl w) => w.Image, null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {});

        /// <summary>
        /// Setting this from code or a binding updates the tint and the check mark but does not
        /// raise ImageSelectionChanged; only a tap does.
        /// </summary>
        public static readonly BindableProperty IsSelecetdProperty = BindableProperty.Create(
            (ImageSelectionControl w) => w.IsSelecetd, false, BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                var control = bindable as ImageSelectionControl;
                if (control == null) return;
                    // Selected gives an orange tint with alpha 150 of 255, so the image stays
                    // partly visible through it; unselected clears the tint again.
                    control.BackgroundColor = newvalue ? Color.FromRgba(255, 106, 0, 150) : Color.Transparent;
            });

        public ImageSelectionControl()
        {
            _roomImageButton = new Button
            {
                HeightRequest = 120,
                WidthRequest = 120,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };

            _selectionImage = new Image
            {
                Aspect = Aspect.AspectFill,
                Source = ImageSource.FromFile("okGreen_32.png"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                HeightRequest = 30,
                WidthRequest = 30
            };

            _roomImageButton.SetBinding(Button.ImageProperty, new Binding
            {
                Path = "Image",
                Source = this
            });

            _roomImageButton.Clicked += OnRoomImageClicked;

            _selectionImage.SetBinding(IsVisibleProperty, new Binding
            {
                Path = "IsSelecetd",
                Source = this
            });

            // Neither child is given a row or column, so both sit in the grid's first cell, and
            // the check image, added second, draws on top of the button.
            Children.Add(_roomImageButton);
            Children.Add(_selectionImage);
        }

        public event EventHandler<bool> ImageSelectionChanged;

        private void RaiseSelectionChanged()
        {
            if (ImageSelectionChanged != null)
            {
                ImageSelectionChanged(this, IsSelecetd);
            }
        }

        private void OnRoomImageClicked(object sender, EventArgs e)
        {
            IsSelecetd = !IsSelecetd;
            RaiseSelectionChanged();
        }

        public FileImageSource Image
        {
            get { return (FileImageSource) GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public bool IsSelecetd
        {
            get { return (bool) GetValue(IsSelecetdProperty); }
            set { SetValue(IsSelecetdProperty, value); }
        }
    }
}
