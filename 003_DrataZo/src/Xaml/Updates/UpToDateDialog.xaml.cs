/*
 * Dialog saying the installed version, read from ProjectManager.Instance.GSCVersion between two
 * localized strings, is current; OK only closes it.
 */
namespace DrataZo.Xaml.Updates {
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for UpToDateDialog.xaml
    /// </summary>
    public partial class UpToDateDialog : System.Windows.Window {

        public UpToDateDialog() {
			this.InitializeComponent();
            this.TextBlock2.Text = (string)this.FindResource("String1") + " " + ProjectManager.Instance.GSCVersion + " " + (string)this.FindResource("String2");
		}

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
