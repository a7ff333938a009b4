/*
 * Hosts the behavior library tree and the definitions pane beside it. A Game data context gets a
 * fresh BehaviorLibraryViewModel on the tree, subscribed to User.Instance.PropertyChanged; any
 * other data context unsubscribes it and clears the tree. The first selected tree row feeds the
 * definitions pane. Dragged BehaviorViewModel data is accepted and added as a custom behavior. F2
 * on a custom behavior's row switches its NoteEdit into edit mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Behaviors;
using DrataZo.Utility;
using DrataZo.Xaml.CustomControls;
using DrataZo.Xaml.ViewModel;
using DrataZo.Xaml.ViewModel.Library;

namespace DrataZo.Xaml.Controls.Library
{
    public partial class BehaviorLibrary : ReceiverUserControl
    {
        public BehaviorLibrary() { InitializeComponent(); }

        /// <summary>
        /// User.Instance outlives this control, so the view model's handler is removed again when
        /// the Game goes away; otherwise the discarded view model would keep receiving user
        /// property changes.
        /// </summary>
        private void ReceiverUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Game)
            {
                var viewModel = new BehaviorLibraryViewModel();
                BehaviorsListView.DataContext = viewModel;

                User.Instance.PropertyChanged += viewModel.UserPropertyChanged;
            }
            else
            {
                // The tree's DataContext is the only place the view model is kept, so it is read
                // back from there to unsubscribe. A null or other value skips the removal.
                var viewModel = BehaviorsListView.DataContext as BehaviorLibraryViewModel;
                if (viewModel != null) User.Instance.PropertyChanged -= viewModel.UserPropertyChanged;

                BehaviorsListView.DataContext = null;
            }
        }

        /// <summary>
        /// Subscribes on Loaded because SelectedItems is read from the tree view here; Loaded comes
        /// again on each tab switch, so the handler is taken off first and subscribed once.
        /// </summary>
        private void BehaviorsListView_Loaded(object sender, RoutedEventArgs e)
        {
            BehaviorsListView.SelectedItems.CollectionChanged -= SelectedItems_CollectionChanged;
            BehaviorsListView.SelectedItems.CollectionChanged += SelectedItems_CollectionChanged;
        }

        private void SelectedItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first selected row drives the pane. If two rows are selected, the earlier
            // one in SelectedItems wins. Clearing the selection sets the pane's DataContext to
            // null.
            var item = BehaviorsListView.SelectedItems.FirstOrDefault();
            if (item != null)
                BehaviorDefinitionsPane.DataContext = item.DataContext;
            else
                BehaviorDefinitionsPane.DataContext = null;
        }

        public override bool HandleReceive(object sender, object originalSource, IDataObject data, Point receivePosition, DragDropKeyStates keys = DragDropKeyStates.None)
        {
            // Returns true only when the data holds a BehaviorViewModel and the tree has a library
            // view model. Any other drop returns false.
            if (data.GetDataPresent(typeof (BehaviorViewModel)))
            {
                Behavior behavior = (data.GetData(typeof (BehaviorViewModel)) as BehaviorViewModel).Behavior;
                // A null Behavior skips DeepClone and is still handed to AddCustomBehavior.
                if (behavior != null)
                    behavior = behavior.DeepClone();

                var behaviorLibraryViewModel = BehaviorsListView.DataContext as BehaviorLibraryViewModel;
                if (behaviorLibraryViewModel != null)
                {
                    behaviorLibraryViewModel.AddCustomBehavior(behavior);
                    return true;
                }
            }
            return false;
        }

        private void ReceiverUserControl_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Both branches mark the event handled, so a drag of any other data shows no drop
            // effect over this control, whatever its children would allow.
            if (e.Data.GetDataPresent(typeof (BehaviorViewModel)))
            {
                e.Effects = DragDropEffects.All;
                e.Handled = true;
            }
            else
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void BehaviorsListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                var item = e.OriginalSource as TreeViewItem;
                if (item != null)
                {
                    // Rows bound to something other than a Behavior, and behaviors that are not
                    // custom, ignore F2. Only the first NoteEdit found under the row is switched.
                    if (item.DataContext is Behavior)
                    {
                        var behavior = item.DataContext as Behavior;
                        if (behavior.IsCustom)
                        {
                            IEnumerable<NoteEdit> descendents = item.FindVisualChildren<NoteEdit>();
                            NoteEdit noteEdit = descendents.FirstOrDefault();
                            if (noteEdit != null)
                                noteEdit.EditMode = true;
                        }
                    }
                }
            }
        }

        private void StackPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Deferred at Background priority so the row's panel is attached beneath its
            // TreeViewItem before the parent is looked up. Each row that loads expands its own
            // container.
            Dispatcher.BeginInvoke(new Action(() =>
                                              {
                                                  TreeViewItem treeViewItem = sender.GetVisualParent<TreeViewItem>();
                                                  if (treeViewItem != null)
                                                      treeViewItem.IsExpanded = true;
                                              }), System.Windows.Threading.DispatcherPriority.Background);
        }
    }
}
