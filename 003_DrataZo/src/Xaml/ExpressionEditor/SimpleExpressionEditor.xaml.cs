/*
 * Draws a border around an inner expression editor that uses s_blue while the editor is active and
 * s_gray otherwise. Showing the adorner or gaining focus sets the blue brush, and losing focus or
 * hiding the adorner sets the gray one, so whichever of these events came last decides the color.
 * A mouse press on the stack panel opens the inner editor's adorner. BoundAttribute exposes the
 * attribute being edited as a dependency property for binding.
 */
using System;
using System.Windows;
using System.Windows.Media;
using DrataZo.GameObjects.Attributes;
using System.Windows.Input;

using Attribute = DrataZo.GameObjects.Attributes.Attribute;

namespace DrataZo.Xaml.ExpressionEditor
{
    /// <summary>
    /// Interaction logic for SimpleExpressionEditor.xaml
    /// </summary>
    public partial class SimpleExpressionEditor
    {
        public SolidColorBrush BorderColor
        {
            get { return (SolidColorBrush)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        /// <summary>
        /// The default brush has the same color as s_gray but is its own instance, so the border
        /// starts out gray before any focus or adorner event fires.
        /// </summary>
        public static readonly DependencyProperty BorderColorProperty = DependencyProperty.Register("BorderColor", typeof(SolidColorBrush), typeof(SimpleExpressionEditor),
            new UIPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF8C8C8C"))));

        private static SolidColorBrush s_gray = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF8C8C8C"));
        private static SolidColorBrush s_blue = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF37C1F1"));

        public Attribute BoundAttribute
        {
            get { return (Attribute)GetValue(BoundAttributeProperty); }
            set { SetValue(BoundAttributeProperty, value); }
        }

        /// <summary>
        /// Defaults to null and has no change callback, so setting it only stores the value in this
        /// class.
        /// </summary>
        public static readonly DependencyProperty BoundAttributeProperty = DependencyProperty.Register("BoundAttribute", typeof(Attribute), typeof(SimpleExpressionEditor),
            new UIPropertyMetadata(null, null));

        public SimpleExpressionEditor()
        {
            InitializeComponent();
        }

        private void ExpressionEditorFolded_AdornerShown(object sender, RoutedEventArgs e)
        {
            BorderColor = s_blue;
        }

        private void InternalExpressionEditor_UXFocusGained(object sender, RoutedEventArgs e)
        {
            BorderColor = s_blue;
        }

        private void InternalExpressionEditor_UXFocusLost(object sender, RoutedEventArgs e)
        {
            BorderColor = s_gray;
        }

        private void InternalExpressionEditor_AdornerHidden(object sender, RoutedEventArgs e)
        {
            BorderColor = s_gray;
        }

        private void StackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            InternalExpressionEditor.ShowAdorner();
        }
    }
}
