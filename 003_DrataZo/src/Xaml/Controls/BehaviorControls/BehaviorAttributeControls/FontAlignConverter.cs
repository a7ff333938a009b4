/*
 * Converts an integer alignment code to and from a boolean for one option, so a control bound with
 * parameter "Right", "Center" or "Left" is true only for code 0, 1 or 2, and checking it writes
 * that code back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DrataZo.Xaml.Controls.BehaviorControls.BehaviorAttributeControls
{
    public class FontAlignConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter names the option this binding stands for; any other parameter yields
            // UnsetValue.
            if (parameter.Equals("Right"))
            {
                // The value is compared with a boxed int, so value 0 with parameter "Right" gives
                // true.
                if (value.Equals(0))
                    return true;
                else
                    return false;
            }
            else if (parameter.Equals("Center"))
            {
                if (value.Equals(1))
                    return true;
                else
                    return false;
            }
            else if (parameter.Equals("Left"))
            {
                if (value.Equals(2))
                    return true;
                else
                    return false;
            }

            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter.Equals("Right"))
            {
                // A false value writes nothing back, so unchecking an option leaves the code as it
                // is; checking "Left" stores 2.
                if (value.Equals(true))
                    return 0;
                else
                    return DependencyProperty.UnsetValue;
            }
            else if (parameter.Equals("Center"))
            {
                if (value.Equals(true))
                    return 1;
                else
                    return DependencyProperty.UnsetValue;
            }
            else if (parameter.Equals("Left"))
            {
                if (value.Equals(true))
                    return 2;
                else
                    return DependencyProperty.UnsetValue;
            }

            return DependencyProperty.UnsetValue;
        }

    }
}
