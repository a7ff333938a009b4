/*
 * A modal window the user can't close, shown when the subscription has expired; it offers logging
 * out, opening the pricing page without closing, and following links in its text.
 */
using DrataZo.UI;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;

using Microsoft.Win32;

using DrataZo.GameObjects;
using DrataZo.Utility;
using DrataZo.Properties;

using Coroutine = System.Collections.IEnumerator;

namespace DrataZo.Xaml
{
    /// <summary>
    /// Interaction logic for SubscriptionExpiredWindow.xaml
    /// </summary>
    public partial class SubscriptionExpiredWindow : UnclosableModalWindow
    {
        public SubscriptionExpiredWindow()
        {
            InitializeComponent();
        }

        private async void Logout_Click(object sender, RoutedEventArgs e)
        {
            await LoginManager.Logout();
        }

        void StartMembership_Click(object sender, RoutedEventArgs e)
        {
            var url = DrataZo.Properties.Settings.Default.URLPricing;
            ProjectManager.Instance.OpenURL(url);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Links open through ProjectManager, and marking the event handled stops it from
            // routing further to other handlers.
            ProjectManager.Instance.OpenURL(e.Uri.AbsoluteUri);
            e.Handled = true;
        }
    }
}
