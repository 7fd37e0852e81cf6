/*
 * Negates a bound boolean by parsing its text, so null or any text that is not a bool yields true,
 * "True" yields false, and converting back throws.
 */
using System;
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views.Converters
{
	public class BoolInvertConverter : IValueConverter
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
			throw new NotSupportedException();
		}
	}
}
