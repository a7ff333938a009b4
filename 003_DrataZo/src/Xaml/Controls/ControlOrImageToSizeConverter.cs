/*
 * Picks a control's height or width, as named by the parameter, from either a fixed side length or
 * an image's own size. The X and Y mode strings each come from a live slot (0 or 1) with a
 * fallback slot (2 or 3) and default to "0". A mode other than "1" on the requested axis returns
 * the side length from slot 8. Mode "1" lets the size of the image found in slots 4 to 7 through.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Imaging;

namespace DrataZo.Xaml.Controls
{
    public class ControlOrImageToSizeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double controlSideLength = (double)values[8];
            string Xstring, Ystring;
            BitmapSource image = null;
            double controlHeight = controlSideLength;
            double controlWidth = controlSideLength;
            if (values[0] == DependencyProperty.UnsetValue)
            {
                if (values[2] == DependencyProperty.UnsetValue)
                {
                    Xstring = "0";
                }
                else
                {
                    Xstring = (string)values[2];
                }
            }
            else
            {
                Xstring = (string)values[0];
            }
            if (values[1] == DependencyProperty.UnsetValue)
            {
                if (values[3] == DependencyProperty.UnsetValue)
                {
                    Ystring = "0";
                }
                else
                {
                    Ystring = (string)values[3];
                }
            }
            else
            {
                Ystring = (string)values[1];
            }
            // For example, "height" with Ystring "0" returns the side length at once, without
            // looking at any image.
            if ((parameter as string == "height") && Ystring != "1")
            {
                return controlSideLength;
            }
            else if ((parameter as string == "width") && Xstring != "1")
            {
                return controlSideLength;
            }
            //find image
            if (values[7] != null && values[7] != DependencyProperty.UnsetValue)
            {
                image = (BitmapSource)values[7];
            }
            // Each later check overwrites the earlier one, so in the order 7, 6, 5, 4 slot 4 has
            // the highest priority.
            if (values[6] != null && values[6] != DependencyProperty.UnsetValue)
            {
                image = (BitmapSource)values[6];
            }
            if (values[5] != null && values[5] != DependencyProperty.UnsetValue)
            {
                image = (BitmapSource)values[5];
            }
            if (values[4] != null && values[4] != DependencyProperty.UnsetValue)
            {
                image = (BitmapSource)values[4];
            }
            // With no image in any slot, the side length stays the result for both axes.
            if (image != null)
            {
                controlWidth = image.Width;
                controlHeight = image.Height;
            }
            if (parameter as string == "height")
            {
                return controlHeight;
            }
            else if (parameter as string == "width")
            {
                return controlWidth;
            }
            // A parameter that is neither "height" nor "width" skips both early returns and ends
            // here with 0.
            return 0.0;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
