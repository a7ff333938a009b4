/*
 * Dialog that logs an analytics event when created. When loaded, it shows the entry assembly's
 * version and a license line made of the License resource text plus the localized name of the
 * user's tier.
 */
using System.Windows;
using System.Windows.Controls;
using System.Reflection;

using DrataZo.Utility;

namespace DrataZo.Xaml.DialogBoxes
{
    /// <summary>
    /// Interaction logic for AboutPanel.xaml
    /// </summary>
    public partial class AboutPanel : Window
    {
        // constructor
        public AboutPanel()
        {
            InitializeComponent();

            Analytics.Event("open/panel/about", null);
        }

        // handle the loading of the about panel
        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.VersionInfo.Text = Assembly.GetEntryAssembly().GetName().Version.ToString();
            this.License.Text = this.FindResource("License").ToString() + " ";

            // Trial is checked before Basic and Pro; when none holds, the line keeps only the
            // label and a trailing space.
            if (User.Instance.IsTrial)
                this.License.Text += UtilityMethods.ToLocalizedString("Trial");
            else if (User.Instance.IsBasic)
                this.License.Text += UtilityMethods.ToLocalizedString("Basic");
            else if (User.Instance.IsPro)
                this.License.Text += UtilityMethods.ToLocalizedString("Pro");
        }

        // handle the click of the website link
        private void WebsiteClick(object sender, RoutedEventArgs e)
        {
            // The sender must be a Hyperlink; its target address is opened through the project
            // manager.
            ProjectManager.Instance.OpenURL((sender as System.Windows.Documents.Hyperlink).NavigateUri.ToString());
        }
    }
}
