/*
 * Routed event arguments that carry a picked FunctionInfoAttribute. The caller names the
 * RoutedEvent they belong to, and Function is set once, in the constructor.
 */
using System.Windows;
using DrataZo.GameObjects.Attributes;

namespace DrataZo.Xaml
{
    /// <summary>
    /// Carries the function picked in an AttributesSelectionView.
    /// </summary>
    public class FunctionClickedEventArgs : RoutedEventArgs
    {
        public FunctionClickedEventArgs(FunctionInfoAttribute function, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            Function = function;
        }

        public FunctionInfoAttribute Function { get; private set; }
    }
}
