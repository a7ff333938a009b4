using DrataZo.GameObjects;
using DrataZo.Utility;
using DrataZo.Xaml.Adorners;
using DrataZo.Xaml.Controls;
using DrataZo.Xaml.ViewModel.Navigation;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DrataZo.Xaml.ViewModel;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Linq;
using Microsoft.Windows.Themes;

namespace DrataZo.Xaml.Navigation
{
    public partial class LayerTreeView : TreeView
    {
        //Indicates the threshold of the mouse pointer movement, a value beyond which the item's drag will begin
        private const double m_threshold = 15.0;
        //Logical switch for turning the dragging operation on and off
        private bool m_dragging = false;
        //Remember the coodinates of the mouse pointer at the operation beginning. Used for threshold measurements.
        private Point m_start;
        //Remember the sender at the operation beginning.
        private object m_sender;

        public LayerTreeView()
        {
            InitializeComponent();
        }

        public void AddItem()
        {
            CategoryViewModel viewModel = this.DataContext as CategoryViewModel;
            if (viewModel != null)
            {
                viewModel.Add();
            }
        }

        public void RemoveItem()
        {
            CategoryViewModel viewModel = this.DataContext as CategoryViewModel;
            // A layer is removed only while more than one item is in the tree, so the last layer
            // always stays; nothing is removed when no category view model is present.
            if ((viewModel != null) &&
               ((this.SelectedItem is Actor) ||
               ((this.SelectedItem is Layer) &&
               (this.Items.Count > 1))))
            {
                viewModel.Remove(this.SelectedItem);
            }
        }
        
        private void TreeView_MouseMove(object sender, MouseEventArgs e)
        {
            if (!m_dragging) return;

            Point tvPosition = CorrectMouseMethods.CorrectGetPosition(sender as FrameworkElement);

            //Calculate the shift of the mouse pointer coordinates from the position 
            //recorded when the TreeView_MouseDown event was generated
            double distance = Math.Sqrt(Math.Pow(tvPosition.X - m_start.X, 2.0) + Math.Pow(tvPosition.Y - m_start.Y, 2.0));
            //If the distance value exceeds the pre-determined threshold, initialize the item's dragging
            if (distance > m_threshold)
            {
                BeginDrag();
                // Cleared after the drag so that mouse moves following the modal drop do not start
                // a second drag from the same press.
                m_dragging = false;
            }

        }
        
        //Operations made when item dragging has begun
        private void BeginDrag()
        {
            //Check if all the objects used in the dragging operation exist and are not null
            FrameworkElement sender = m_sender as FrameworkElement;
            if (sender == null) return;
            object dragItem = this.SelectedItem;
            if (dragItem == null) return;
                   
            AdornerWindow adorner = new AdornerWindow()
            {
                DataContext = dragItem,
            };
            adorner.Show();

            // The adorner is positioned in device-independent units, so the physical DPI is read
            // from the main window's transform; at 150% scaling M11 is 1.5, dpix is 144, and a
            // cursor at 300 device pixels maps to 300 * (96/144) = 200 units.
            Matrix transformToDevice = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;

            var dpix = transformToDevice.M11 * 96;
            var dpiy = transformToDevice.M22 * 96;
            // Each feedback event moves the adorner to the current cursor, so it follows the
            // pointer for the whole drag and not just over this tree.
            GiveFeedbackEventHandler giveFeedbackHandler = (x, y) => {
                var position = CorrectMouseMethods.CorrectGetPosition();
                adorner.SetPosition(position.X *(96/dpix), position.Y * (96 / dpiy));
            };
            DragDrop.AddGiveFeedbackHandler(sender, giveFeedbackHandler);
            try
            {
                // DoDragDrop blocks until the drop completes or is cancelled, so the handler
                // removal and Detach below run only after the drag ends; the catch keeps a failing
                // drop from skipping that cleanup.
                DragDrop.DoDragDrop(sender, dragItem, DragDropEffects.All);
            }
            catch (Exception e)
            {
                Console.WriteLine("DragDrop exception: {0}", e);
            }
            // The handler must be removed on every drag, otherwise each new drag adds another
            // handler to the same element and stale adorners would keep getting repositioned.
            DragDrop.RemoveGiveFeedbackHandler(sender, giveFeedbackHandler);
            adorner.Detach();
        }

        //Process dragging release
        private void TreeView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            //If the mouse button has been released, and no drag & drop actions were made
            //within the LayerTreeView class, reset the dragging logical switch  
            m_dragging = false;
        }

        private void TreeView_DragOver(object sender, DragEventArgs e)
        {
            //Reset all and enable dragging events
            e.Effects = DragDropEffects.None;
            e.Handled = true;

            //Reject the operation if its source or target items don't exist or are null
            FrameworkElement sourceElement = sender as FrameworkElement;
            if (sourceElement == null) return;
            object targetItem = sourceElement.DataContext;
            if ((targetItem == null) ||
                (!(targetItem is Actor) && !(targetItem is Layer))) return;

            //Check which object is being dragged
            object draggedItem = null;
            if (e.Data.GetDataPresent(typeof(Actor)))
            {
                draggedItem = e.Data.GetData(typeof(Actor));
            }
            else if (e.Data.GetDataPresent(typeof(Layer)))
            {
                draggedItem = e.Data.GetData(typeof(Layer));
            }

            //Reject the operation if the source or target objects are the same,
            //or if the source is a layer and the target is an actor
            if ((draggedItem == null) || (draggedItem == targetItem) ||
                ((draggedItem is Layer) && (targetItem is Actor))) return;
                      
            //Cast the view model to the type of LayerNavigationTreeViewModel
            LayerNavigationTreeViewModel viewModel = DataContext as LayerNavigationTreeViewModel;
            if (viewModel != null)
            {
                //Copy an actor when Control is held, otherwise move the dragged item
                if ((draggedItem is Actor) && (Keyboard.Modifiers == ModifierKeys.Control))
                {
                    e.Effects = DragDropEffects.Copy;
                }
                else
                {
                    e.Effects = DragDropEffects.Move;
                }
            }
        }

        //Handle item dropping operations into nodes themselves, not the empty spaces behind them
        private void TreeViewItem_Drop(object sender, DragEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element == null) return;
            Object target = element.DataContext;
            Object source = null;
            if (e.Data.GetDataPresent(typeof(Actor)))
            {
                source = e.Data.GetData(typeof(Actor));
            }
            else if (e.Data.GetDataPresent(typeof(Layer)))
            {
                source = e.Data.GetData(typeof(Layer));
            }
            if (source == null) return;
            //Cast the view model to type of LayerNavigationTreeViewModel

            LayerNavigationTreeViewModel viewModel = DataContext as LayerNavigationTreeViewModel;
            if (viewModel != null)
            {
                //TreeView items position must be updated internally (within a source node)
                //and by cueing the underlying layers or actors (based on what has been dragged)
                //to update their depth values
                viewModel.MoveItem(source, target);
            }
            //Once the update has been made, some additional operations are required
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (source is Actor)
                {
                    //If the dragged item is an actor and the drop target is an actor,
                    //expand the parent layer and select the actor in the GUI
                    if (target is Actor)
                    {
                        // The actor's layer after the move comes from its scene editor
                        // representation, since the target here is an actor and not the layer.
                        Layer layer = (source as Actor).SceneEditorRepresentation.ParentEditor.LogicalLayer;
                        TreeViewItem layerItem = this.ItemContainerGenerator.ContainerFromItem(layer) as TreeViewItem;
                        layerItem.IsExpanded = true;
                        // Expanding the layer creates its child containers only on a later layout
                        // pass, so the actor's container is fetched in a second, further deferred
                        // call.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            TreeViewItem sourceItem = layerItem.ItemContainerGenerator.ContainerFromItem(source) as TreeViewItem;
                            sourceItem.IsSelected = true;
                        }), DispatcherPriority.Background);
                    }
                    //If the dragged item is an actor and the drop target is a layer,
                    //expand it and select the actor in the GUI
                    if (target is Layer)
                    {
                        TreeViewItem layerItem = this.ItemContainerGenerator.ContainerFromItem(target) as TreeViewItem;
                        layerItem.IsExpanded = true;
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            TreeViewItem sourceItem = layerItem.ItemContainerGenerator.ContainerFromItem(source) as TreeViewItem;
                            sourceItem.IsSelected = true;
                        }), DispatcherPriority.Background);
                    }
                }
                //If the dragged item is a layer, select the layer in the GUI
                else if (source is Layer)
                {
                    TreeViewItem sourceItem = this.ItemContainerGenerator.ContainerFromItem(source) as TreeViewItem;
                    sourceItem.IsSelected = true;
                }
            }), DispatcherPriority.Background);
        }

        private void LayerItem_Drop(object sender, DragEventArgs e)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (element == null) return;
            if (!(element.DataContext is Layer)) return;
            Layer target = element.DataContext as Layer;
            LayerNavigationTreeViewModel viewModel = DataContext as LayerNavigationTreeViewModel;
            if (viewModel == null) return;
            // Layer data is checked before actor data here, while the other drop handler checks
            // actors first.
            if (e.Data.GetDataPresent(typeof(Layer)))
            {
                Layer source = e.Data.GetData(typeof(Layer)) as Layer;
                viewModel.MoveItem(source, target);
            }
            else if (e.Data.GetDataPresent(typeof(Actor)))
            {
                Actor source = e.Data.GetData(typeof(Actor)) as Actor;
                viewModel.MoveItem(source, target);
            }
        }

        private void TreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //Return if the mouse was clicked outside the tree view widget
            var treeView = sender as TreeView;
            if (treeView == null) return;

            //HACK: Return if the origin of the mouse event is one of the TreeView's controls
            if ((e.OriginalSource is Thumb) || (e.OriginalSource is Slider) ||
                (e.OriginalSource is RepeatButton) || (e.OriginalSource is ScrollViewer) ||
                (e.OriginalSource is ScrollChrome)) return;
            //Return if the mouse clicked the expander toggle button
            CheckBox expander = UtilityMethods.GetVisualParent<CheckBox>(e.OriginalSource);
            if ((expander != null) && (expander.Name == "Expander")) return;

            //Instantiate variables required in the BeginDrag() method - the TreeView that sent this event,
            //the mouse pointer coordinates, and the logical switch for the dragging operation
            m_sender = sender;
            m_start = CorrectMouseMethods.CorrectGetPosition(treeView);
            m_dragging = true;

            //Process the item that has been initially been selected by the mouse button click
            object selection = ((FrameworkElement)e.OriginalSource).DataContext;
            KeyboardModel.Instance.LibraryItem = treeView;
            if (selection is Layer)
            {
                // Choosing a layer clears the current actor and prototype so the editor acts on
                // the layer alone.
                MainPage.Instance.CurrentScene.CurrentlySelectedLayer = (selection as Layer);
                MainPage.Instance.CurrentActor = null;
                MainPage.Instance.SelectedPrototype = null;
            }
            //Selecting an actor from the TreeView makes it the current actor
            //and selects its representation in the scene editor
            else if (selection is Actor)
            {
                Actor actor = selection as Actor;
                MainPage.Instance.CurrentActor = actor;
                VectorFrame actorView = actor.SceneEditorRepresentation;
                if (actorView != null)
                {
                    VectorFrame.Selected = actorView;
                }
            }
        }

        private void NoteEdit_TextConfirmed(object sender, RoutedEventArgs e)
        {
            Actor actor = (sender as NoteEdit).DataContext as Actor;
            // A null name attribute after editing means the name was cleared, so a copy of the
            // prototype's name attribute is added back and the grid's name bindings are refreshed
            // to show it.
            if ((actor != null) && (actor.Attributes["name"] == null) && (actor.ParentGrid != null))
            {
                actor.Attributes.AddCopy(actor.PrototypeInterface.Attributes["name"]);
                actor.ParentGrid.UpdateAttributeBindings("name");
            }
        }

        private void LayerItem_PreviewDragOver(object sender, DragEventArgs e)
        {
            TreeViewItem item = UtilityMethods.GetVisualParent<TreeViewItem>(sender);
            if (item != null)
            {
                // Actor drags over a layer get the valid-drop highlight; anything else gets the
                // layer reorder highlight.
                if (e.Data.GetDataPresent(typeof(Actor)))
                {
                    TreeViewStyles.SetIsValidDragOver(item, true);
                }
                else
                {
                    TreeViewStyles.SetIsLayerDragOver(item, true);
                }
            }
        }

        private void LayerItem_PreviewDragLeave(object sender, DragEventArgs e)
        {
            TreeViewItem item = UtilityMethods.GetVisualParent<TreeViewItem>(sender);
            if (item != null)
            {
                // Both highlight flags are cleared on leave and on drop, since either may have
                // been set by the drag over handler.
                TreeViewStyles.SetIsValidDragOver(item, false);
                TreeViewStyles.SetIsLayerDragOver(item, false);
            }
        }

        private void LayerItem_PreviewDrop(object sender, DragEventArgs e)
        {
            TreeViewItem item = UtilityMethods.GetVisualParent<TreeViewItem>(sender);
            if (item != null)
            {
                TreeViewStyles.SetIsValidDragOver(item, false);
                TreeViewStyles.SetIsLayerDragOver(item, false);
            }
        }

        private void ActorItem_PreviewDragOver(object sender, DragEventArgs e)
        {
            TreeViewItem item = UtilityMethods.GetVisualParent<TreeViewItem>(sender);
            if (item != null)
            {
                // Any drag over an actor item is highlighted as valid, even a layer, which the
                // drag over handler still refuses.
                TreeViewStyles.SetIsValidDragOver(item, true);
            }
        }
    }
}
