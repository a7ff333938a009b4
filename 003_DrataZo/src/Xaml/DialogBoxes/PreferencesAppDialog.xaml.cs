using System.Windows;

namespace DrataZo.Xaml.DialogBoxes
{
    /// <summary>
    /// The editor's preferences kept in the registry (RegistryPersister): the update check at start
    /// and the welcome screen after signing in. OK stores them; Cancel leaves them as they were.
    /// </summary>
    public partial class PreferencesAppDialog : Window
    {
        public PreferencesAppDialog()
        {
            InitializeComponent();
            m_autoUpdate.IsChecked = RegistryPersister.AutoUpdate;
            m_showWelcomeScreen.IsChecked = !RegistryPersister.DontShowWelcomeScreen;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            RegistryPersister.AutoUpdate = m_autoUpdate.IsChecked == true;
            RegistryPersister.DontShowWelcomeScreen = m_showWelcomeScreen.IsChecked != true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
