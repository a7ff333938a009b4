/*
 * A one-way binding converter that turns a string into a bool telling whether it is non-empty. A
 * null or unset value gives false, "" gives false and "a" gives true.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DrataZo.Xaml
{
    public class StringLengthToBoolConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return false;
            }

            // A value that is not a string makes this cast throw an InvalidCastException.
            return ((string) value).Length > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
