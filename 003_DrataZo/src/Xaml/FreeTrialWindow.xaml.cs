/*
 * A closable modal window that reports how much of the free trial remains. It lets the user open
 * the pricing page or continue, and both buttons close it.
 */
using DrataZo.UI;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Microsoft.Win32;

using DrataZo.GameObjects;
using DrataZo.Utility;
using DrataZo.Properties;

using Coroutine = System.Collections.IEnumerator;

namespace DrataZo.Xaml
{
    /// <summary>
    /// Interaction logic for FreeTrialWindow.xaml
    /// </summary>
    public partial class FreeTrialWindow : ModalWindow
    {
        public FreeTrialWindow()
        {
            InitializeComponent();
        }

        public void OnLoaded(object sender, RoutedEventArgs e)
        {
            // TrialExpiration is read as seconds since the Unix epoch in UTC and compared against
            // the current UTC time.
            var timeSince1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var expiration = timeSince1970.AddSeconds(User.Instance.TrialExpiration);
            var difference = expiration - DateTime.UtcNow;

            // TimeSpan.Days truncates, so 2 days 5 hours left shows "2 Days Left". With 20 hours
            // left, or an expiration already past, the value is 0 or less and the under-a-day text
            // is shown.
            var days = difference.Days;
            if (days > 0)
            {
                _daysLeft.Text = days + " " + UtilityMethods.ToLocalizedString("Days Left");
            }
            else
            {
                _daysLeft.Text = UtilityMethods.ToLocalizedString("Less Than A Day Left");
            }
        }

        void StartMembership_Click(object sender, RoutedEventArgs e)
        {
            var url = DrataZo.Properties.Settings.Default.URLPricing;
            ProjectManager.Instance.OpenURL(url);
            Close();
        }

        void Continue_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
