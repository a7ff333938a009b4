/*
 * Chooses one of four bound image values and returns it unchanged. When slots 0 and 1 are both
 * empty, only slots 2 and 3 are considered. Otherwise the first slot that is neither null nor
 * unset wins, and UnsetValue is returned when none is set.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;

namespace DrataZo.Xaml.Controls
{
    public class ImageSourcePriorityBindConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object localImage = values[0];
            object libraryImageImageWhenNoLocal = values[1];
            object imageIfNoLocalOrLibraryNoImageProvided = values[2];
            object defaultImage = values[3];

            // With neither a local nor a library image, the third value wins, else the fourth.
            if (localImage == null && (libraryImageImageWhenNoLocal == null || libraryImageImageWhenNoLocal == DependencyProperty.UnsetValue))
            {
                if (imageIfNoLocalOrLibraryNoImageProvided != null && imageIfNoLocalOrLibraryNoImageProvided != DependencyProperty.UnsetValue)
                {
                    return imageIfNoLocalOrLibraryNoImageProvided;
                }
                else
                {
                    // Slot 3 is returned without a check, so a null or unset default passes
                    // straight to the target.
                    return defaultImage;
                }
            }

            // Reaching the loop means slot 0 is non-null or slot 1 is set. An unset slot 0 is
            // skipped here, so slot 1 or a later slot can win.
            foreach (object value in values)
            {
                if (value != null && value != DependencyProperty.UnsetValue)
                {
                    return value;
                }
            }

            return DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
