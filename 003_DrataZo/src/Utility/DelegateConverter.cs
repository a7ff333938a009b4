/*
 * Adapts a pair of functions to IValueConverter, so a binding built in code can convert both ways;
 * both directions pass on only the value and ignore the target type, parameter and culture.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace DrataZo.Utility
{
    /// <summary>
    /// A value converter made of two functions, for bindings built in code.
    /// </summary>
    public class DelegateConverter : IValueConverter
    {
        private readonly Func<object, object> m_convert;
        private readonly Func<object, object> m_convertBack;

        /// <summary>
        /// Neither function is checked here; a null one throws only when a binding runs that
        /// direction.
        /// </summary>
        public DelegateConverter(Func<object, object> convert, Func<object, object> convertBack)
        {
            m_convert = convert;
            m_convertBack = convertBack;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return m_convert(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return m_convertBack(value);
        }
    }
}
