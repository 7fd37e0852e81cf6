// Small replacement for the XLabs.Forms package (not served), written for this project: the
// ImageButton members the app uses, a Xamarin.Forms Button that shows a bindable Image.
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
    /// <summary>
    /// A Button with an image. Image is handed to the Button's ImageSource so that Xamarin.Forms
    /// shows it; ImageWidthRequest and ImageHeightRequest keep the size asked for the image.
    /// </summary>
    public class ImageButton : Button
    {
        public new static readonly BindableProperty ImageProperty = BindableProperty.Create(
            nameof(Image), typeof(FileImageSource), typeof(ImageButton), null,
            propertyChanged: (bindable, oldvalue, newvalue) => ((Button)bindable).ImageSource = (ImageSource)newvalue);

        public static readonly BindableProperty ImageWidthRequestProperty = BindableProperty.Create(
            nameof(ImageWidthRequest), typeof(int), typeof(ImageButton), -1);

        public static readonly BindableProperty ImageHeightRequestProperty = BindableProperty.Create(
            nameof(ImageHeightRequest), typeof(int), typeof(ImageButton), -1);

        public new FileImageSource Image
        {
            get { return (FileImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public int ImageWidthRequest
        {
            get { return (int)GetValue(ImageWidthRequestProperty); }
            set { SetValue(ImageWidthRequestProperty, value); }
        }

        public int ImageHeightRequest
        {
            get { return (int)GetValue(ImageHeightRequestProperty); }
            set { SetValue(ImageHeightRequestProperty, value); }
        }
    }
}
