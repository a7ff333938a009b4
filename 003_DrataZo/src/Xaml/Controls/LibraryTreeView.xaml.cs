/*
 * A multi-select library tree that receives drops and passes the resulting changes to the
 * CategoryViewModel in its DataContext. HandleReceive sorts incoming data three ways. Shell file
 * drags go to External_Drop, which adds files. Actors are refused. Anything else is treated as an
 * in-tree move handed to MoveItem with the target node's data context. The DragOver handlers
 * choose which data types actor, layer and behavior nodes advertise as droppable. The remaining
 * public methods work on the base class's SelectedItems and forward adds and removals to the same
 * view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DrataZo.Xaml.ViewModel;
using DrataZo.Xaml.ViewModel.Library;
using System.Windows.Controls;
using System.Windows.Input;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Resources;
using DrataZo.Utility;

namespace DrataZo.Xaml.Controls
{
    /// <summary>
    /// Interaction logic for LibraryTreeView.xaml
    /// </summary>
    public partial class LibraryTreeView : MultiSelectTreeView
    {

        public LibraryTreeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Determines if treeview items can be received at the current Tree Node
        /// </summary>
        public override bool HandleReceive(object sender, object originalSource, IDataObject data, Point receivePosition, DragDropKeyStates keys)
        {
            // File formats are checked first, so files dragged from the shell never reach the
            // in-tree move path below.
            if (data.GetDataPresent("FileNameW")
                 || data.GetDataPresent("FileDrop"))
            {
                return External_Drop(sender, data);
            }
            else if(data.GetDataPresent(typeof(Actor)))
            {
                // Actors are refused here, so they are never moved between library nodes by this
                // method.
                return false;
            }
            var parent = sender as FrameworkElement;
            if(parent == null)
            {
                return false;
            }
            var parentDataContext = parent.DataContext;
            // ContainerFromElement maps the element under the drop to its TreeViewItem. A null
            // result means the drop did not land on an item, and the drop is refused.
            var parentItem = this.ContainerFromElement(parent) as TreeViewItem;
            if (parentItem == null || parentDataContext == null)
            {
                return false;
            }
            // The dragged object is looked up under the exact runtime type of the target's data
            // context. For it to be found, the dragged item and the target must be the same kind
            // of view model.
            var childDataContext = data.GetData(parentDataContext.GetType());

            var windowViewModel = this.DataContext as CategoryViewModel;
            if (windowViewModel != null)
            {
                windowViewModel.MoveItem(childDataContext, parentDataContext);
                // True is returned whenever a CategoryViewModel is present, marking the drop as
                // handled; the outcome of MoveItem does not affect it.
                return true;
            }
            return false;

        }

        /// <summary>
        /// FileDrop adds every path, but FileNameW adds only the first one. The result is true only
        /// when the view model added something, so a drop it refuses goes on to the host.
        /// </summary>
        private bool External_Drop(object sender, IDataObject data)
        {
            bool dropped = false;

            if (data.GetDataPresent("FileDrop"))
            {
                // The `as` cast yields null when the payload is not a string array, and that null
                // is what AddItems receives.
                string[] filePaths = data.GetData("FileDrop") as string[];
                var ViewModel = this.DataContext as CategoryViewModel;
                if (ViewModel != null)
                {
                    dropped = ViewModel.AddItems(filePaths);
                }
            }
            else if (data.GetDataPresent("FileNameW"))
            {
                string[] filePaths = data.GetData("FileNameW") as string[];
                CategoryViewModel ViewModel = this.DataContext as CategoryViewModel;
                if (ViewModel != null && filePaths != null)
                {
                    dropped = ViewModel.AddItem(filePaths[0]);
                }
            }
            // EndDrag runs on every path through this method, including when nothing was added or
            // no view model was found.
            MainPage.Instance.EndDrag();
            return dropped;
        }

        /// <summary>
        /// Clears the previous root and returns the next selected item for the new root
        /// </summary>
        /// <param name="oldRoot">
        /// This item is removed from the selected items.
        /// </param>
        /// <returns>The first remaining selected item</returns>
        public TreeViewItem GetNewRoot(TreeViewItem oldRoot)
        {
            RemoveSelectedItem(oldRoot);
            m_forceRemove = true;
            return SelectedItems.FirstOrDefault();
        }

        public void AddItem()
        {
            var Model = this.DataContext as CategoryViewModel;
            if (Model != null)
            {
                Model.Add();
            }
        }

        public void ExpandTree(TreeViewItem item)
        {
            ExpandSubtree(item);
        }

        public void RemoveSelectedItems()
        {
            var ViewModel = this.DataContext as CategoryViewModel;
            if (ViewModel == null)
            {
                return;
            }
            // The loop walks a snapshot of the selection, so it does not depend on SelectedItems
            // staying unchanged while the view model removes items. ClearItems runs once, after
            // all removals.
            List<TreeViewItem> copy = new List<TreeViewItem>(SelectedItems);
            foreach (var item in copy)
            {
                ViewModel.Remove(item.DataContext);
            }
            ClearItems();
        }

        protected override void TreeViewSelected(object sender, RoutedEventArgs e)
        {
            // Selection events from senders that are not TreeViews stop here; only TreeView
            // senders reach the base handling.
            if (sender == null || !(sender is TreeView))
                return;

            base.TreeViewSelected(sender, e);
        }

        private void TreeView_Drop(object sender, DragEventArgs e)
        {
            // Only behavior drops do anything. If the tree's selected item is an actor listed
            // among the game's prototypes, it becomes the main page's selected prototype. Base
            // selection handling then runs whether or not that check matched.
            if (e.Data.GetDataPresent(typeof(BehaviorViewModel)))
            {
                TreeView treeView = sender as TreeView;
                object item = treeView.SelectedItem;
                ActorViewModel actorViewModel = item as ActorViewModel;
                if (actorViewModel != null)
                {
                    Actor actor = actorViewModel.Actor;
                    if(ProjectManager.Instance.Game.Prototypes.Contains(actor))
                    {
                        MainPage.Instance.SelectedPrototype = actor;
                    }
                }
                base.TreeViewSelected(sender, e);
            }
        }

        private void TreeView_LostFocus(object sender, RoutedEventArgs e)
        {
            // Once focus leaves the tree, the keyboard model no longer holds a library item.
            KeyboardModel.Instance.LibraryItem = null;
        }

        private void StackPanel_DragEnter(object sender, DragEventArgs e)
        {
            // Dragging over an item's panel expands its enclosing TreeViewItem, so the children
            // become visible as drop targets while the drag continues.
            var treeViewItem = UtilityMethods.GetVisualParent<TreeViewItem>(sender);
            treeViewItem.IsExpanded = true;
        }

        public void ExpandNodeAll()
        {
            // Only the first top-level container is expanded. If its container has not been
            // generated yet, the lookup returns null and nothing happens.
            TreeViewItem containerItem = this.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;

            if (containerItem == null) return;

            containerItem.ExpandSubtree();
        }

        private void ActorTag_KeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Return moves focus from the tag field to the tree itself.
            if ((e.Key == Key.Return || e.Key == Key.Return))
            {
                this.Focus();
            }
        }

        private void ActorValidation_DragOver(object sender, DragEventArgs e)
        {
            // Images, actors, actor tags and shell file names are advertised as droppable on actor
            // nodes. Setting Handled keeps the drag from being re-evaluated further along the
            // route, and other data leaves Effects as it was.
            if (e.Data.GetDataPresent(typeof(ImageResource))
                 || e.Data.GetDataPresent(typeof(ActorViewModel))
                 || e.Data.GetDataPresent(typeof(ActorTagViewModel))
                 || e.Data.GetDataPresent("FileNameW"))
            {
                e.Effects = DragDropEffects.All;
                e.Handled = true;
            }
        }
        private void LayerValidation_DragOver(object sender, DragEventArgs e)
        {
            // Layer nodes accept layers and actors, using the same accept-and-handle pattern as
            // the actor nodes.
            if (e.Data.GetDataPresent(typeof(GameObjects.Layer)) || e.Data.GetDataPresent(typeof(ActorViewModel)))
            {
                e.Effects = DragDropEffects.All;
                e.Handled = true;
            }
        }
        private void BehaviorValidation_DragOver(object sender, DragEventArgs e)
        {
            // Behavior nodes accept behaviors and conditions only.
            if (e.Data.GetDataPresent(typeof(BehaviorViewModel)) || e.Data.GetDataPresent(typeof(ConditionViewModel)))
            {
                e.Effects = DragDropEffects.All;
                e.Handled = true;
            }
        }

    }
}
