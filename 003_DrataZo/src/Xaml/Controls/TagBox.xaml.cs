/*
 * A tag box whose IsEditMode dependency property defaults to true. A mouse press in its panel is
 * swallowed unless the press's original source has a CheckBox among its visual parents. Each press
 * on a combo box refreshes that combo box's data context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrataZo.Utility;

namespace DrataZo.Xaml.Controls
{
    public partial class TagBox : UserControl
    {
        public static readonly DependencyProperty IsEditModeProperty =
            DependencyProperty.Register("IsEditMode", typeof (bool), typeof (TagBox), new UIPropertyMetadata(true));

        public TagBox() { InitializeComponent(); }

        public bool IsEditMode { get { return (bool) GetValue(IsEditModeProperty); } set { SetValue(IsEditModeProperty, value); } }

        private void StackPanel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var cb = UtilityMethods.GetVisualParent<CheckBox>(e.OriginalSource);
            // Marking the press handled stops it from reaching anything in the panel other than
            // check boxes.
            if (cb == null) e.Handled = true;
        }

        private void ComboBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var combo = sender as ComboBox;
            combo.RefreshDataContext();
        }
    }
}
