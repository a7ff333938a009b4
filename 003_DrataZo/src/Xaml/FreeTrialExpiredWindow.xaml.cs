/*
 * A modal window the user can't close, shown when the free trial has run out; it offers only
 * logging out or opening the pricing page.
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
    /// Interaction logic for FreeTrialExpiredWindow.xaml
    /// </summary>
    public partial class FreeTrialExpiredWindow : UnclosableModalWindow
    {
        public FreeTrialExpiredWindow()
        {
            InitializeComponent();
        }

        private async void Logout_Click(object sender, RoutedEventArgs e)
        {
            await LoginManager.Logout();
        }

        void StartMembership_Click(object sender, RoutedEventArgs e)
        {
            // Unlike FreeTrialWindow, this window stays open after the pricing page is opened.
            var url = DrataZo.Properties.Settings.Default.URLPricing;
            ProjectManager.Instance.OpenURL(url);
        }
    }
}
