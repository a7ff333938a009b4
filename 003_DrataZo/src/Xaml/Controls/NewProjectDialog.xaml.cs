/*
 * A modal WPF dialog that collects a project title, a platform resolution value and a
 * resolution-independence flag. The constructor fills the controls from its arguments, and the
 * read-only properties read the values back from those controls. The OK and Cancel handlers set
 * DialogResult and close, so callers check the result of ShowDialog before reading the properties.
 * Typed title input is filtered as it arrives.
 */
using DrataZo.Utility;
using System.Windows;
using System.Windows.Input;

namespace DrataZo.Xaml.Controls
{
    /// <summary>
    /// Interaction logic for NewProjectDialog.xaml
    /// </summary>
    public partial class NewProjectDialog : Window
    {
        public NewProjectDialog(string title, short resolution, bool resolution_independence, string ok_title = "")
        {
            InitializeComponent();
            TitleTextBox.Text = title;
            // Selects the first item whose Tag, parsed as an integer, equals resolution. If none
            // matches, the selection stays as the XAML leaves it. Every Tag must be an integer
            // string, or int.Parse throws.
            for (int i = 0; i < PlatformComboBox.Items.Count; i++)
            {
                var item = PlatformComboBox.Items[i] as System.Windows.Controls.ComboBoxItem;
                if (int.Parse((string)item.Tag) == resolution)
                {
                    PlatformComboBox.SelectedItem = item;
                    break;
                }
            }
            // An empty ok_title keeps the button caption set in XAML.
            if (ok_title != "")
                OkButton.Content = ok_title;
            RICheckBox.IsChecked = resolution_independence;
        }
        public NewProjectDialog()
        {
            InitializeComponent();
        }
        #region Properties
        public string DialogTitle
        {
            get { return base.Title; }
            set { base.Title = value; }
        }
        /// <summary>
        /// Hides Window.Title, so the window caption is reached through DialogTitle instead.
        /// </summary>
        public string Title
        {
            get { return TitleTextBox.Text; }
        }
        public int PlatformIndex
        {
            // Returns the selected item's Tag value, not its position in the list. This throws if
            // nothing is selected.
            get { var platform = ((System.Windows.Controls.ComboBoxItem)PlatformComboBox.SelectedItem); return int.Parse((string)platform.Tag); }
        }
        public bool ResolutionIndependence
        {
            // IsChecked is a bool?, so this cast throws when the box is indeterminate.
            get { return (bool)RICheckBox.IsChecked; }
        }
        #endregion

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void TitleTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // A typed space is rejected outright. Any other text is rejected when the file-name
            // check fails on that typed piece alone.
            if (e.Text == " ")      e.Handled = true;
            // Check if the new title is valid
            if (!UtilityMethods.IsValidFileName(e.Text))
                e.Handled = true;
        }
    }
}
