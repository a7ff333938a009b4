/*
 * Stand-in for WPFCustomMessageBox (a message box whose buttons carry the caller's own text), which
 * no package registry here serves. Only the member the editor calls (NativePreview's crash prompt)
 * is written.
 */
using System.Windows;
using System.Windows.Controls;

namespace WPFCustomMessageBox
{
    public static class CustomMessageBox
    {
        /// <summary>
        /// Shows a modal box with the message and two buttons labelled okButtonText and
        /// cancelButtonText. Returns OK for the first button; the second button, Escape or closing
        /// the box return Cancel.
        /// </summary>
        public static MessageBoxResult ShowOKCancel(string messageBoxText, string caption, string okButtonText, string cancelButtonText)
        {
            var result = MessageBoxResult.Cancel;
            var window = new Window
            {
                Title = caption,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
            {
                window.Owner = Application.Current.MainWindow;
            }

            var ok = new Button { Content = okButtonText, IsDefault = true, MinWidth = 90, Margin = new Thickness(4) };
            var cancel = new Button { Content = cancelButtonText, IsCancel = true, MinWidth = 90, Margin = new Thickness(4) };
            ok.Click += (sender, e) =>
            {
                result = MessageBoxResult.OK;
                window.Close();
            };

            window.Content = new StackPanel
            {
                Margin = new Thickness(12),
                Children =
                {
                    new TextBlock { Text = messageBoxText, TextWrapping = TextWrapping.Wrap, MaxWidth = 400, Margin = new Thickness(4, 4, 4, 12) },
                    new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Children = { ok, cancel } },
                },
            };
            window.ShowDialog();
            return result;
        }
    }
}
