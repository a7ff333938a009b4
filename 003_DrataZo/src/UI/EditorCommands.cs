using System.Windows.Input;
using System.Windows;

namespace DrataZo.UI
{
    /// <summary>
    /// This static class defines singleton instances of RoutedCommand that are exposed
    /// for use in the Command property of menu items.  When the method CanExecute
    /// is run on these objects, it will return a value based on whether the current
    /// focused object has a corresponding CommandBindings and therefore handles the command.
    /// </summary>
    public static class EditorCommands
    {
        /// <summary>
        /// Each command is a single shared instance. Menu items stay disabled unless the focused
        /// element has a CommandBinding for that instance. The layering keys type "+" and "_"; in a
        /// text box the main window types them instead.
        /// </summary>
        public static readonly RoutedCommand BringForward = new RoutedCommand("BringForward", typeof(EditorCommands), new InputGestureCollection { new KeyGesture(Key.OemPlus, ModifierKeys.Shift) });
        public static readonly RoutedCommand BringToFront = new RoutedCommand("BringToFront", typeof(EditorCommands), new InputGestureCollection { new KeyGesture(Key.OemPlus, ModifierKeys.Control | ModifierKeys.Shift) });
        public static readonly RoutedCommand SendBackward = new RoutedCommand("SendBackward", typeof(EditorCommands), new InputGestureCollection { new KeyGesture(Key.OemMinus, ModifierKeys.Shift) });
        public static readonly RoutedCommand SendToBack = new RoutedCommand("SendToBack", typeof(EditorCommands), new InputGestureCollection { new KeyGesture(Key.OemMinus, ModifierKeys.Control | ModifierKeys.Shift) });
        public static readonly RoutedCommand Quit = new RoutedCommand("Quit", typeof(EditorCommands), new InputGestureCollection { new KeyGesture(Key.Q, ModifierKeys.Control) });
    }
}
