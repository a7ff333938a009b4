/*
 * Dialog reporting a newer version, its text built from the String1 and String2 resources around
 * the given number; both buttons only close it.
 */
namespace DrataZo.Xaml.Updates {
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NewVersionDialog.xaml
    /// </summary>
    public partial class NewVersionDialog : System.Windows.Window {

        public NewVersionDialog(string newVersionNumber) {
			this.InitializeComponent();
			// FindResource throws if either key is missing.
			this.TextBlock1.Text = (string)this.FindResource("String1") + newVersionNumber + (string)this.FindResource("String2");
		}

        private void DownloadButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DontDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
