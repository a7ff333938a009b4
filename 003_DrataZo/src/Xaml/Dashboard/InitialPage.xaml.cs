/*
 * Code-behind for a WPF dashboard page that exposes two bindable Visibility dependency properties
 * for a main and an alternate button. By default the main button is Visible and the alternate is
 * Hidden. Each constructed page publishes itself through a static property so other code can reach
 * it. The handlers keep the user list from holding a selection, and they open the user menu popup
 * on a button click and close it when the mouse leaves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DrataZo.Xaml.Dashboard
{
    public partial class InitialPage
    {
        public static readonly DependencyProperty AltButtonVisibilityProperty =
            DependencyProperty.Register("AltButtonVisibility", typeof(Visibility), typeof(InitialPage),
                                        new UIPropertyMetadata(Visibility.Hidden));

        public static readonly DependencyProperty MainButtonVisibilityProperty =
            DependencyProperty.Register("MainButtonVisibility", typeof(Visibility), typeof(InitialPage),
                                        new UIPropertyMetadata(Visibility.Visible));

        public InitialPage()
        {
            InitializeComponent();
            // Each new instance overwrites this reference, so it always points to the most
            // recently constructed page.
            DashboardInitialPage = this;
        }

        public Visibility AltButtonVisibility
        {
            get { return (Visibility) GetValue(AltButtonVisibilityProperty); }
            set { SetValue(AltButtonVisibilityProperty, value); }
        }

        public Visibility MainButtonVisibility
        {
            get { return (Visibility) GetValue(MainButtonVisibilityProperty); }
            set { SetValue(MainButtonVisibilityProperty, value); }
        }

        public static InitialPage DashboardInitialPage { get; private set; }


        private void DashboardUserListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // UnselectAll raises SelectionChanged again, but SelectedItem is then null, so this
            // check stops the handler from looping.
            if (DashboardUserListBox.SelectedItem != null)
            {
                DashboardUserListBox.UnselectAll();
            }
        }

        private void UserMenuButton_Click(object sender, RoutedEventArgs e)
        {
            UserMenuPopup.IsOpen = true;
        }

        private void UserMenuPopup_MouseLeave(object sender, MouseEventArgs e)
        {
            UserMenuPopup.IsOpen = false;
        }
    }
}
