/*
 * Computes a viewport, in fractions of the bound area, for an image brush from the wrap modes, the
 * image size and the area size. An axis whose mode is "2" gets an extent equal to image size over
 * area size, placed at the start, centre or end by its offset string. Any other mode gives an
 * extent of 1 at origin 0. Modes and offsets each have a live slot and a fallback slot. The image
 * is the first set value among slots 4 to 7, and the area size comes from slot 8 (width) and slot
 * 9 (height).
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Imaging;

namespace DrataZo.Xaml.Controls
{
    public class StringImageToViewportConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            //note: "0" = stretch, "1" = center, "2" = tile && "0" = top, "1" = middle, "2" = bottom
            string Xstring, Ystring;
            BitmapSource image = null;
            double boundHeight = (double)values[9]; //height
            double boundWidth = (double)values[8]; //width
            // Without an image, the image size equals the area size, so both ratios below come out
            // as 1.
            double imageHeight = boundHeight; //default values
            double imageWidth = boundWidth;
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
            //find image
            if(values[7] != null && values[7] != DependencyProperty.UnsetValue)
            {
                image = (BitmapSource)values[7];
            }
            // Each later check overwrites the earlier one, so slot 4 has the highest priority
            // among the images.
            if(values[6] != null && values[6] != DependencyProperty.UnsetValue)
            {
                image = (BitmapSource)values[6];
            }
            if(values[5] != null && values[5] != DependencyProperty.UnsetValue)
            {
                image = (BitmapSource)values[5];
            }
            if(values[4] != null && values[4] != DependencyProperty.UnsetValue)
            {
                image = (BitmapSource)values[4];
            }
            if (image != null)
            {
                imageWidth = image.Width;
                imageHeight = image.Height;
            }

            // For example, a 50-wide image in a 200-wide area gives percentX 0.25.
            double percentX = imageWidth / boundWidth;
            double percentY = imageHeight / boundHeight;

            double startX = 0.0;
            double startY = 0.0;
            double width = 0.0;
            double height = 0.0;

            string xOffsetString;
            string yOffsetString;

            // Offsets are read with as string, so a non-string value becomes null, matches no
            // offset case below, and leaves the origin at 0.
            if(values[10] != DependencyProperty.UnsetValue)
            {
                xOffsetString = values[10] as string;
            }
            else
                xOffsetString = values[12] as string;

            if(values[11] != DependencyProperty.UnsetValue)
            {
                yOffsetString = values[11] as string;
            }
            else
                yOffsetString = values[13] as string;

            //find viewport.
            if(Xstring == "2") //tile in the X
            {
                width = percentX;

                if (xOffsetString == "0") //left
                {
                    startX = 0.0;
                }
                else if (xOffsetString == "1") //center
                {
                    // Centring puts the middle of the tile at 0.5: with width 0.25, startX is
                    // 0.375.
                    startX = 0.5 - (width / 2);
                }
                else if (xOffsetString == "2") //right
                {
                    // Right alignment ends the tile at 1.0: width 0.25 gives startX 0.75.
                    startX = 1.0 - width;
                }
            }
            else
            {
                // Any mode other than "2" uses a single tile spanning the whole area on this axis.
                width = 1.0;
            }
            if(Ystring == "2") //tile in the Y
            {
                height = percentY;

                if (yOffsetString == "0") //top
                {
                    startY = 0.0;
                }
                else if (yOffsetString == "1") //middle
                {
                    startY = 0.5 - (height / 2);
                }
                else if (yOffsetString == "2") //bottom
                {
                    startY = 1.0 - height;
                }
            }
            else
            {
                height = 1.0;
            }
            Rect viewport = new Rect(startX, startY, width, height);
            return viewport;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
