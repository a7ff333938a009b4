/*
 * Turns the X and Y wrap mode strings into a brush TileMode. The result is Tile when either axis
 * is "2" and None otherwise.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace DrataZo.Xaml.Controls
{
    public class StringToTileModeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                string Xstring, Ystring;
                // An unset live slot falls straight to its fallback slot with no default, so a
                // missing fallback gives null and counts as not tiling.
                if(values[0] == DependencyProperty.UnsetValue)
                {
                    Xstring = values[2] as string; //new value
                }
                else
                {
                    Xstring = values[0] as string; //live value
                }
                if(values[1] == DependencyProperty.UnsetValue)
                {
                    Ystring = values[3] as string; //new value
                }
                else
                {
                    Ystring = values[1] as string; //live value
                }

                // The three checks together cover every case where at least one string is "2", so
                // they act as one either-axis test. For example, X "0" with Y "1" returns None.
                if (Xstring == "2" && Ystring != "2" )
                {
                    return TileMode.Tile;
                }
                if (Ystring == "2" && Xstring != "2")
                {
                    return TileMode.Tile;
                }
                if (Ystring == "2" && Xstring == "2")
                {
                    return TileMode.Tile;
                }
                return TileMode.None;
            }
            catch (Exception)
            {
                // Any exception while reading the values, such as from a too-short array, yields
                // UnsetValue instead of propagating.
                return DependencyProperty.UnsetValue;
            }
            
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
