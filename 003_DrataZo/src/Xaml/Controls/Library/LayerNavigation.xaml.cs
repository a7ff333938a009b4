/*
 * Shows a scene's layers and their actors as a tree and reorders them. When the data context
 * becomes a Scene, a LayerNavigationTreeViewModel is built for it, and the scene is kept in the
 * tree's Tag. The add and remove buttons edit the tree and then rebuild the view model from that
 * Tag. The forward and back buttons move the selected layer or actor within
 * MainPage.Instance.CurrentScene. An actor at the edge of its layer crosses into the neighbouring
 * layer and is reselected through SelectMovedActor. F2 on a selected row switches that row's
 * NoteEdit into edit mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DrataZo.GameObjects;
using DrataZo.Utility;
using DrataZo.Xaml.CustomControls;
using DrataZo.Xaml.Navigation;
using DrataZo.Xaml.ViewModel.Navigation;

namespace DrataZo.Xaml.Controls.Library
{
    public partial class LayerNavigation : UserControl
    {
        public LayerNavigation() { InitializeComponent(); }

        /// <summary>
        /// The tree's own generator yields only top-level layer rows, so the layer's row is found
        /// here. The actor's row is then looked up inside it by SelectMovedActor.
        /// </summary>
        public void LayoutCommandRequestSelect(Actor target, Layer parent)
        {
            var tvitem = LayersListView.ItemContainerGenerator.ContainerFromItem(parent) as TreeViewItem;
            SelectMovedActor(tvitem, target);
        }

        /// <summary>
        /// Selects the actor under its layer's row once the expanded layer has laid out; nothing
        /// happens while the layer's row has not been generated.
        /// </summary>
        private void SelectMovedActor(TreeViewItem tvitem, Actor target)
        {
            if (tvitem != null)
            {
                // Expanding first lets the layer generate its child rows. The Background-priority
                // callback runs after that layout, when ContainerFromItem can return the actor's
                // row.
                tvitem.IsExpanded = true;
                Dispatcher.BeginInvoke(new Action(() =>
                                                  {
                                                      var tvactor = tvitem.ItemContainerGenerator.ContainerFromItem(target) as TreeViewItem;
                                                      if (tvactor != null)
                                                      {
                                                          tvactor.IsSelected = true;
                                                          tvactor.BringIntoView();
                                                      }
                                                  }), DispatcherPriority.Background);
            }
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // The scene stored in Tag is the source for the rebuilt view model. With no scene set,
            // the button does nothing.
            if (LayersListView.Tag is Scene)
            {
                LayersListView.AddItem();
                // A new view model is built after each edit, so the tree rebinds to the scene's
                // current layers.
                LayersListView.DataContext = new LayerNavigationTreeViewModel((Scene) LayersListView.Tag);
            }
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (LayersListView.Tag is Scene)
            {
                LayersListView.RemoveItem();
                LayersListView.DataContext = new LayerNavigationTreeViewModel((Scene) LayersListView.Tag);
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Scene)
            {
                var scene = e.NewValue as Scene;
                LayersListView.DataContext = new LayerNavigationTreeViewModel(scene);
                // Tag keeps the scene for the add and remove buttons, which rebuild the view model
                // from it.
                LayersListView.Tag = scene;
            }
            else
            {
                LayersListView.DataContext = null;
                LayersListView.Tag = null;
            }
        }

        private void ForwardButton_Click(object sender, RoutedEventArgs e)
        {
            // Moves act on MainPage.Instance.CurrentScene rather than on the scene in Tag.
            if (MainPage.Instance.CurrentScene == null) return;
            object selectedItem = LayersListView.SelectedItem;

            if (selectedItem is Layer)
            {
                var layer = selectedItem as Layer;
                int index = MainPage.Instance.CurrentScene.Layers.IndexOf(layer);
                // Forward lowers the index, and Move is given the item currently at the target
                // position. A layer at index 2 goes to index 1, and a layer at index 0 stays put.
                int newIndex = index - 1;
                if (newIndex >= 0)
                    MainPage.Instance.CurrentScene.Layers.Move(layer, MainPage.Instance.CurrentScene.Layers.ElementAt(newIndex));
            }
            else if (selectedItem is Actor)
            {
                var actor = selectedItem as Actor;
                // The actor's layer is reached through its editor representation rather than by
                // searching the scene's layers.
                Layer layer = actor.SceneEditorRepresentation.ParentEditor.LogicalLayer;
                int layerIndex = MainPage.Instance.CurrentScene.Layers.IndexOf(layer);
                int actorIndex = layer.Actors.IndexOf(actor);
                // An actor at index 3 is moved onto the actor at index 2. An actor at index 0
                // falls through to the cross-layer branch.
                int newActorIndex = actorIndex - 1;
                //move within layer
                if (newActorIndex >= 0)
                    layer.Actors.Move(actor, layer.Actors[newActorIndex]);
                else //move to previous layer
                {
                    int newLayerIndex = layerIndex - 1;
                    // The check on layerIndex keeps newLayerIndex at 0 or above. For example, the
                    // first actor of layer 1 becomes the last actor of layer 0, while the first
                    // actor of layer 0 stays where it is.
                    if (layerIndex > 0)
                    {
                        // MovingActor is set only for the span of the remove-and-add pair and is
                        // reset to null right after it.
                        LayerEditor.MovingActor = actor;
                        //remove from parent
                        layer.RemoveActor(actor, false);
                        //add to end of previous layer
                        MainPage.Instance.CurrentScene.Layers[newLayerIndex].Actors.Add(actor);
                        LayerEditor.MovingActor = null;
                        //select the new actor
                        var tvitem =
                            LayersListView.ItemContainerGenerator.ContainerFromItem(MainPage.Instance.CurrentScene.Layers[newLayerIndex])
                            as TreeViewItem;
                        SelectMovedActor(tvitem, actor);
                    }
                }
            }
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            if (MainPage.Instance.CurrentScene == null) return;
            object selectedItem = LayersListView.SelectedItem;

            if (selectedItem is Layer)
            {
                var layer = selectedItem as Layer;
                int index = MainPage.Instance.CurrentScene.Layers.IndexOf(layer);
                // Back raises the index, so it mirrors the forward button. With three layers, the
                // layer at index 2 cannot move.
                int newIndex = index + 1;
                if (newIndex < MainPage.Instance.CurrentScene.Layers.Count)
                    MainPage.Instance.CurrentScene.Layers.Move(layer, MainPage.Instance.CurrentScene.Layers.ElementAt(newIndex));
            }
            else if (selectedItem is Actor)
            {
                var actor = selectedItem as Actor;
                Layer layer = actor.SceneEditorRepresentation.ParentEditor.LogicalLayer;
                int layerIndex = MainPage.Instance.CurrentScene.Layers.IndexOf(layer);
                int actorIndex = layer.Actors.IndexOf(actor);
                // An actor at the last index falls through to the cross-layer branch.
                int newActorIndex = actorIndex + 1;
                //move within layer
                if (newActorIndex < layer.Actors.Count)
                    layer.Actors.Move(actor, layer.Actors[newActorIndex]);
                else //move to next layer
                {
                    int newLayerIndex = layerIndex + 1;
                    // This keeps newLayerIndex below Count. The last actor of layer 0 becomes the
                    // first actor of layer 1, so repeated presses walk it through every layer in
                    // order.
                    if (layerIndex < MainPage.Instance.CurrentScene.Layers.Count - 1)
                    {
                        LayerEditor.MovingActor = actor;
                        //remove from parent
                        layer.RemoveActor(actor, false);
                        //add to start of next layer
                        MainPage.Instance.CurrentScene.Layers[newLayerIndex].Actors.Insert(0, actor);
                        LayerEditor.MovingActor = null;
                        //select the new actor
                        var tvitem =
                            LayersListView.ItemContainerGenerator.ContainerFromItem(MainPage.Instance.CurrentScene.Layers[newLayerIndex])
                            as TreeViewItem;
                        SelectMovedActor(tvitem, actor);
                    }
                }
            }
        }

        private void UserControl_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Only Actor and Layer drags are marked handled here. Other drags are left to the
            // tree's own handling.
            if (e.Data.GetDataPresent(typeof (Actor)) || e.Data.GetDataPresent(typeof (Layer)))
            {
                e.Effects = DragDropEffects.All;
                e.Handled = true;
            }
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // An actor's container belongs to its layer's generator, not the tree's, so it is
            // found through the layer item; an unrealized layer leaves nothing to rename.
            if (e.Key == Key.F2)
            {
                // With nothing selected, or with a row that has not been realized, item stays null
                // and F2 does nothing.
                TreeViewItem item = null;
                if (LayersListView.SelectedItem != null)
                {
                    object itemSource = LayersListView.SelectedItem;
                    if (itemSource is Actor)
                    {
                        Layer layer =
                            (itemSource as Actor).SceneEditorRepresentation.ParentEditor.LogicalLayer;
                        var layerItem =
                            LayersListView.ItemContainerGenerator.ContainerFromItem(layer) as TreeViewItem;
                        if (layerItem != null)
                            item = layerItem.ItemContainerGenerator.ContainerFromItem(itemSource) as TreeViewItem;
                    }
                    else if (itemSource is Layer)
                    {
                        item = LayersListView.ItemContainerGenerator.ContainerFromItem(itemSource) as TreeViewItem;
                    }
                }
                if (item != null)
                {
                    IEnumerable<NoteEdit> descendents = item.FindVisualChildren<NoteEdit>();
                    if (descendents != null && descendents.Count() > 0)
                    {
                        // Only the first NoteEdit under the row is switched into edit mode.
                        NoteEdit noteEdit = descendents.ElementAt(0);
                        noteEdit.EditMode = true;
                    }
                }
            }
        }
    }
}
