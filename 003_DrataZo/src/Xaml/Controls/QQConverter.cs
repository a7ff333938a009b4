/*
 * Value converter whose forward conversion ignores its input and every argument and always yields
 * false, while converting back always throws.
 */
using System;
using System.Windows.Data;

namespace DrataZo.Xaml.Controls
{
	[ValueConversion(typeof(object), typeof(bool))]
	public class QQConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return false;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new Exception("Can't convert back");
		}
	}
}
