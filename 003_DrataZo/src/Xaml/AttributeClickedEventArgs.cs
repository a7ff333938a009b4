using System.Windows;
using DrataZo.GameObjects;

namespace DrataZo.Xaml
{
    /// <summary>
    /// Carries the path of the attribute picked in an AttributesSelectionView.
    /// </summary>
    public class AttributeClickedEventArgs : RoutedEventArgs
    {
        public AttributeClickedEventArgs(IPathContext pathContext, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            PathContext = pathContext;
        }

        public IPathContext PathContext { get; private set; }
    }
}
