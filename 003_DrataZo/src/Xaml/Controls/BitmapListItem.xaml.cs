/*
 * Shows one list entry made of an image and a text label, and lets the user rename scene entries
 * in place. When the DataContext changes, the image comes either from a ready bitmap or from a URI
 * that is loaded straight away. The Orientation property is passed to the inner stack panel. A
 * double-click on a named Scene hides the label and shows a text box. Losing focus writes the
 * typed text back to the scene and restores the label.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrataZo.GameObjects;

namespace DrataZo.Xaml.Controls
{
    /// <summary>
    /// Interaction logic for BitmapListItem.xaml
    /// </summary>
    public partial class BitmapListItem
    {
        /// <summary>
        /// Defaults to Vertical, and each change is copied to m_stackPanel by OnOrientationChanged.
        /// </summary>
        public static DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation", typeof(Orientation), typeof(BitmapListItem), new FrameworkPropertyMetadata(Orientation.Vertical, OnOrientationChanged) );

        public BitmapListItem()
        {
            InitializeComponent();
        }

        public Orientation Orientation {
            get { return (Orientation) GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// IImageHolder is checked first, so an object that implements both interfaces uses its
        /// Bitmap; if it implements neither, the old image stays.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            var imageHolder = DataContext as IImageHolder;
            var imageUriHolder = DataContext as IImageUriHolder;
            if (imageHolder != null) {
                var source = imageHolder.Bitmap;
                m_image.Source = source;
            } else if (imageUriHolder != null) {
                var source = new BitmapImage();
                source.BeginInit();
                // OnLoad decodes the whole image during EndInit, and Freeze then makes the bitmap
                // read-only so it can be shared across threads.
                source.CacheOption = BitmapCacheOption.OnLoad;
                source.UriSource = imageUriHolder.BitmapUri;
                source.EndInit();
                source.Freeze();
                m_image.Source = source;
            }
        }

        private static void OnOrientationChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) 
        {
            var value = (Orientation) e.NewValue;
            var list = (BitmapListItem) sender;
            list.m_stackPanel.Orientation = value;
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ClickCount is 2 for a double-click, so single clicks pass through untouched.
            if (e.ClickCount > 1)
            {
                var scene = DataContext as Scene;
                if (scene != null && ( scene.Name != null ))
                {
                    m_text.Visibility = Visibility.Hidden;
                    m_inputText.Visibility = Visibility.Visible;
                    m_inputText.Text = scene.Name;
                    m_inputText.Focus();
                    // Marking the preview event handled stops the click from reaching the controls
                    // below.
                    e.Handled = true;
                }
            }
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            var scene = DataContext as Scene;
            if (scene != null) {
                // Runs on every focus loss, so the box text is written back even when it was not
                // edited.
                scene.Name = m_inputText.Text;
            }
            m_text.Visibility = Visibility.Visible;
            m_inputText.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Starts at the object itself, so it returns childObject when that is already a T; it
        /// returns null when no ancestor matches or the input is not a DependencyObject.
        /// </summary>
        public static T GetVisualParent<T>(object childObject) where T : Visual
        {
            var child = childObject as DependencyObject;
            while ((child != null) && !(child is T))
                child = VisualTreeHelper.GetParent(child);

            return child as T;
        }
    }
}
