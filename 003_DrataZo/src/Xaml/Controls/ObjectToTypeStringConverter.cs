/*
 * Value converter that turns any non-null object into the short name of its runtime type, e.g. a
 * TextBox gives "TextBox", and turns null into an empty string.
 */
using System;
using System.Windows.Data;

namespace DrataZo.Xaml.Controls
{
	[ValueConversion(typeof(object), typeof(string))]
	public class ObjectToTypeStringConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value != null)
			{
				// Name leaves out the namespace, so two types with the same name in different
				// namespaces give the same string.
				String name = value.GetType().Name;
				return name;
			}
			return "";
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new Exception("Can't convert back");
		}
	}
}
