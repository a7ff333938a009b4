/*
 * Maps a string value to a sign. With parameter "horizontal" it gives -1 for "true" and 1
 * otherwise. With any other parameter the signs swap, giving 1 for "true" and -1 otherwise.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace DrataZo.Xaml.Controls
{
    public class BooleanToTransformIntegerConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((string)parameter == "horizontal")
            {
                if ((string)value == "true")
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                // Anything but the exact string "true", including null, takes the false result.
                if ((string)value == "true")
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
