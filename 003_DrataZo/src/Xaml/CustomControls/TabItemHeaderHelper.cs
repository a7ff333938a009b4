/*
 * Registers two attached properties that any DependencyObject can carry, each read and written
 * through a static Get/Set pair over GetValue and SetValue. Only Icon has a change callback, and
 * that callback turns the new image into the header of a TabItem. SortOrder is only stored and
 * read back as a string, with no effect here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DrataZo.Xaml.CustomControls
{
    /// <summary>
    /// Attached properties of the library's tabs: the icon shown as the tab's header, and the
    /// tab's place in the tab order.
    /// </summary>
    public static class TabItemHeaderHelper
    {
        public static readonly DependencyProperty IconProperty =
            DependencyProperty.RegisterAttached("Icon", typeof(ImageSource), typeof(TabItemHeaderHelper), new PropertyMetadata(null, OnIconChanged));

        public static ImageSource GetIcon(DependencyObject obj)
        {
            return (ImageSource)obj.GetValue(IconProperty);
        }

        public static void SetIcon(DependencyObject obj, ImageSource value)
        {
            obj.SetValue(IconProperty, value);
        }

        public static readonly DependencyProperty SortOrderProperty =
            DependencyProperty.RegisterAttached("SortOrder", typeof(string), typeof(TabItemHeaderHelper), new PropertyMetadata(null));

        public static string GetSortOrder(DependencyObject obj)
        {
            return (string)obj.GetValue(SortOrderProperty);
        }

        public static void SetSortOrder(DependencyObject obj, string value)
        {
            obj.SetValue(SortOrderProperty, value);
        }

        /// <summary>
        /// On an element that is not a TabItem, the value is kept but no header changes. A null
        /// icon still makes a 16-by-16 Image with no source, which replaces whatever header was
        /// there before.
        /// </summary>
        private static void OnIconChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var tab = sender as TabItem;
            if (tab != null)
            {
                tab.Header = new Image { Source = (ImageSource)e.NewValue, Width = 16, Height = 16 };
            }
        }
    }
}
