using System.Windows.Input;

namespace DrataZo.Xaml.CustomControls
{
    /// <summary>
    /// Commands of the library panels; each panel binds the ones it handles.
    /// </summary>
    public static class LibraryCommands
    {
        public static readonly RoutedCommand Copy = new RoutedCommand("Copy", typeof(LibraryCommands), new InputGestureCollection { new KeyGesture(Key.C, ModifierKeys.Control) });
    }
}
