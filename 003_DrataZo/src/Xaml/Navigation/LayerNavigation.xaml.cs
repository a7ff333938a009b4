/*
 * Shows the layers of a Scene in a tree with a toolbar. When the data context becomes a Scene, the
 * tree and toolbar share a new LayerNavigationTreeViewModel, and the scene is kept in the tree's
 * Tag. Add and remove work only while a scene is stored, and each rebuilds the view model from it.
 * Any data context that is not a Scene clears both bindings and the Tag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrataZo.Xaml.Library;
using DrataZo.Xaml.Controls;
using DrataZo.Xaml.ViewModel;
using DrataZo.Xaml.ViewModel.Navigation;
using DrataZo.GameObjects;

namespace DrataZo.Xaml.Navigation
{
    public partial class LayerNavigation : Page
    {
        public LayerNavigation()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void OnAddItem(Object sender, RoutedEventArgs e)
        {
            // The Tag holds the scene set by OnDataContextChanged; when it is null the button does
            // nothing.
            if (m_treeView.Tag != null)
            {
                m_treeView.AddItem();
                // The view model is built again from the stored scene rather than updated in
                // place, and the toolbar is rebound to it.
                m_treeView.DataContext = new LayerNavigationTreeViewModel(m_treeView.Tag as Scene);
                m_toolBar.DataContext = m_treeView.DataContext;
            }
        }

        private void OnRemoveItem(Object sender, RoutedEventArgs e)
        {
            if (m_treeView.Tag != null)
            {
                m_treeView.RemoveItem();
                m_treeView.DataContext = new LayerNavigationTreeViewModel(m_treeView.Tag as Scene);
                m_toolBar.DataContext = m_treeView.DataContext;
            }
        }

        private void OnShopItem(Object sender, RoutedEventArgs e)
        {
        }

        private void m_TreeView_StylusButtonDown(object sender, StylusButtonEventArgs e)
        {
            var viewModel = m_treeView.DataContext as LayerNavigationTreeViewModel;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Scene)
            {
                Scene newScene = e.NewValue as Scene;
                m_treeView.DataContext = new LayerNavigationTreeViewModel(newScene);
                m_toolBar.DataContext = m_treeView.DataContext;
                // The scene is kept here so the add and remove handlers can rebuild the view model
                // later.
                m_treeView.Tag = newScene;
            }
            else
            {
                m_treeView.DataContext = null;
                m_toolBar.DataContext = null;
                m_treeView.Tag = null;
            }
        }
    }
}
