/*
 * Shows a bound boolean as "ON" or "OFF": only text that parses as true, such as "True", gives
 * "ON"; null or anything else gives "OFF", and converting back throws.
 */
using System;
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views.Converters
{
	public class SwitchTextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
				return "OFF";
			bool boolToConvert = false;
			bool.TryParse(value.ToString(), out boolToConvert);
			if (!boolToConvert)
				return "OFF";
			else
				return "ON";
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
