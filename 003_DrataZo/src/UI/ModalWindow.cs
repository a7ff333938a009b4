using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace DrataZo.UI
{
    /// <summary>
    /// A dialog that blocks the window that owns it while it is shown, though opened with Show().
    /// Closing it only hides it, so its owner can show the same window again.
    /// </summary>
    public class ModalWindow : Window
    {
        public ModalWindow()
        {
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            IsVisibleChanged += (sender, e) => BlockOwner();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!e.Cancel)
            {
                e.Cancel = true;
                Hide();
            }
        }

        /// <summary>
        /// The owner takes input only while none of its modal windows is shown.
        /// </summary>
        private void BlockOwner()
        {
            if (Owner != null)
            {
                Owner.IsEnabled = !Owner.OwnedWindows.OfType<ModalWindow>().Any(window => window.IsVisible);
            }
        }
    }
}
