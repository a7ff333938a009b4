using System.ComponentModel;

namespace DrataZo.UI
{
    /// <summary>
    /// A modal window the user cannot close: it goes away only when the code hides it, or when
    /// the application shuts down.
    /// </summary>
    public class UnclosableModalWindow : ModalWindow
    {
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
        }
    }
}
