/*
 * Welcome dialog. Closing it only hides it and reactivates the owner, so it can be shown again; it
 * also offers a cookbook link, which is logged to analytics first.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DrataZo.Properties;
using DrataZo.UI;

namespace DrataZo.Xaml {
    public partial class Welcome : ModalWindow {
        public Welcome() {
            InitializeComponent();
        }

        /// <summary>
        /// Every close, including the one from CloseButton_Click, is cancelled here. Owner must be
        /// set, because it is activated after the dialog is hidden.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            e.Cancel = true;
            Visibility = Visibility.Hidden;
            Owner.Activate();
        }

        private void GoToTutorial_Click(object sender, RoutedEventArgs e) {
            Analytics.Event("clickLearn");
            ProjectManager.Instance.OpenURL(Settings.Default.URLCookbook);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e) {
            Close();
        }
    }
}
