/*
 * Chooses a tree item style from application resources: actors and actor view models get
 * AlternatingTreeViewItemStyle, and every other item gets LayerTreeViewItemStyle.
 */
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using DrataZo.Xaml.ViewModel;

namespace DrataZo.Xaml.Controls.Library {
    public class LayerNavigationListViewStyleSelector : StyleSelector {
        public override Style SelectStyle(object item, DependencyObject container) {
            if (item is Actor || item is ActorViewModel)
                return Application.Current.Resources["AlternatingTreeViewItemStyle"] as Style;
            return Application.Current.Resources["LayerTreeViewItemStyle"] as Style;
        }
    }   
}
