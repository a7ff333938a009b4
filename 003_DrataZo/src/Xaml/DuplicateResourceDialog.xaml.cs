namespace DrataZo.Xaml
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for DuplicateResourceDialog.xaml
    /// </summary>
    public partial class DuplicateResourceDialog
    {
        public static readonly DependencyProperty ResourceNameProperty = DependencyProperty.Register(
            "ResourceName", typeof(string), typeof(DuplicateResourceDialog), new UIPropertyMetadata(""));

        public DuplicateResourceDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Setting DialogResult already closes a modal dialog. Close also covers the case where the
        /// window was shown with Show.
        /// </summary>
        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Edited in the dialog's text box, so the user can give the resource another name; it
        /// defaults to an empty string.
        /// </summary>
        public string ResourceName
        {
            get { return (string)this.GetValue(ResourceNameProperty); }
            set { this.SetValue(ResourceNameProperty, value); }
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
