using System.Windows.Controls;

namespace DrataZo.Xaml
{
    /// <summary>
    /// An overlay over the main window's browser container. The main window keeps a field of it;
    /// nothing in the editor shows one.
    /// </summary>
    public class BrowserOverlay : UserControl
    {
    }
}
