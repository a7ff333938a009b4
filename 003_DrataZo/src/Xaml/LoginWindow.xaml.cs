/*
 * Collects a username and password and hands them to LoginManager.Login, showing LoginManager's
 * error text and updating it whenever that message changes. The password box is cleared each time
 * visibility changes, and links open through ProjectManager.
 */
using DrataZo.UI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace DrataZo.Xaml
{
    public partial class LoginWindow : UnclosableModalWindow
    {
        public LoginWindow()
        {
            InitializeComponent();
            // Clearing on both showing and hiding means a reopened window never shows the last
            // password.
            IsVisibleChanged += new DependencyPropertyChangedEventHandler((sender, e) => {
                m_password.Clear();
            });
            // The first error may come before the window exists; LoginManager raises the event on
            // the UI thread.
            ErrorLabel.Text = LoginManager.ErrorMessage;
            LoginManager.ErrorMessageChanged += (sender, e) => ErrorLabel.Text = LoginManager.ErrorMessage;
        }

        private async void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing touches controls after the await, so resuming off the UI thread does no
            // harm.
            await LoginManager.Login(m_username.Text, m_password.Password).ConfigureAwait(false);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            ProjectManager.Instance.OpenURL(e.Uri.AbsoluteUri);
            // Marking it handled stops the event from routing further.
            e.Handled = true;
        }

        private void m_username_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        private void m_password_GotFocus(object sender, RoutedEventArgs e)
        {
            (sender as PasswordBox).SelectAll();
        }
    }
}
