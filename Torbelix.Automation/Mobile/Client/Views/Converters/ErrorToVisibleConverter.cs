/*
 * Returns the negation of the value parsed as a bool, so null or any non-boolean text, including
 * an error message or an empty string, gives true; ConvertBack returns null.
 */
using System;
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views.Converters
{
	public class ErrorToVisibleConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
				return true;
			bool boolToConvert = false;
			bool.TryParse(value.ToString(), out boolToConvert);
			return !boolToConvert;			
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
