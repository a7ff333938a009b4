/*
 * Multi-binding converter that gives each tab an equal share of the tab control's width, rounded
 * to one decimal.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Globalization;

namespace DrataZo.Xaml
{
    public class TabSizeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            TabControl tabControl = values[0] as TabControl;

            // The first bound value must be the tab control. For example, a width of 310 with 3
            // tabs gives 103.33, minus .05 is 103.28, rounded to 103.3.
            double itemWidth = tabControl.ActualWidth / tabControl.Items.Count;

            // At one unit or less, as when no width has been laid out yet, zero is returned.
            if (itemWidth <= 1)
                return 0d;
            else
                return Math.Round(itemWidth - .05, 1);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
