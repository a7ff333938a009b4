using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.Undo;
using DrataZo.Utility;
using KeyPress = System.Windows.Input.Key;

namespace DrataZo.Xaml.Controls
{
    public partial class LayerEditor : UserControl
    {
        #region Fields

        private SceneEditor m_scene = null;
        private DrataZo.GameObjects.Layer m_layer = null;
        private static Actor s_movingActor = null;

        #endregion Fields

        #region Properties
        public Canvas LayerEditorCanvas
        {
            get
            {
                return LayerCanvas;
            }
        }

        public Layer LogicalLayer
        {
            get
            {
                return m_layer;
            }
        }

        public static Actor MovingActor
        {
            get
            {
                return s_movingActor;
            }

            set
            {
                s_movingActor = value;
            }
        }
        #endregion

        #region Constructor

        public LayerEditor(SceneEditor parent, Layer data)
        {
            this.InitializeComponent();
            SetSize(parent.SceneData.Size);
            m_scene = parent;
            m_layer = data;

                foreach (Actor item in data.Actors)
                {
                    // Each actor is inserted at 0, so the first actor ends up as the last child
                    // and draws on top, matching the reversed order that ActorsChanged keeps.
                    this.LayerCanvas.Children.Insert(0,VectorFrame.CreateInstance(this,item));
                }
        }

        #endregion Constructor
        
        #region Methods

        public void RemoveAllSceneEditorRepresentations()
        {
            foreach (Actor a in m_layer.Actors)
            {
                LayerCanvas.Children.Remove(a.SceneEditorRepresentation);
                VectorFrame.ReleaseInstance(a.SceneEditorRepresentation);
                a.SceneEditorRepresentation = null;
            }
        }

        #region Event Handlers

        public void CurrentActorChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The selection follows MainPage's current actor. When that actor has no frame on this
            // layer, the selection stays as it was.
            Actor current_actor = MainPage.Instance.CurrentActor;
            if (current_actor != null)
            {
                foreach (VectorFrame vf in LayerCanvas.Children)
                {
                    if (vf.ActorData == current_actor)
                    {
                        VectorFrame.Selected = vf;
                        break;
                    }
                }
            }
            else if (current_actor == null)
            {
                VectorFrame.Selected = null;
            }
        }

        public void ActorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Put the new Actors in the correct order
                    // on the Layer Editor Canvas
                    for (int i = 0; i < e.NewItems.Count; i++)
                    {
                        Actor a = e.NewItems[i] as Actor;
                        if (a != null)
                        {
                            // Canvas children are kept in reverse of the layer's actor order, so
                            // the layer's first actor is the last child and draws on top. With 3
                            // children and NewStartingIndex 0, the new frame goes in at 3, at the
                            // end.
                            int index = LayerCanvas.Children.Count - (e.NewStartingIndex + i);

                            // Clamp to the range 0..Count so a starting index the canvas does not
                            // match cannot make Insert throw.
                            index = index < 0 ? 0 : index > LayerCanvas.Children.Count ? LayerCanvas.Children.Count : index;

                            // An actor that is moving between layers keeps its existing frame,
                            // which is re-parented here instead of rebuilt.
                            if (a == s_movingActor)
                            {
                                this.LayerCanvas.Children.Insert(index, a.SceneEditorRepresentation);
                                a.SceneEditorRepresentation.ParentEditor = this;
                            }
                            else if (a.SceneEditorRepresentation == null)
                            {
                                this.LayerCanvas.Children.Insert(index, VectorFrame.CreateInstance(this,a));
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Remove old Actors on the Layer Editor Canvas
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        Actor a = e.OldItems[i] as Actor;
                        if (a != null && a.SceneEditorRepresentation != null)
                        {
                            VectorFrame vf = a.SceneEditorRepresentation;
                            LayerCanvas.Children.Remove(vf);
                            // A moving actor keeps its representation, selected, so the Add case
                            // on the receiving layer can reuse it.
                            if(a != s_movingActor)
                            {
                                VectorFrame.ReleaseInstance(vf);
                                a.SceneEditorRepresentation = null;
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    {
                        int total_actors = LayerCanvas.Children.Count;
                        // Both indices are mirrored the same way as in Add. With 4 children, old
                        // index 0 maps to child 3.
                        UIElement item = LayerCanvas.Children[total_actors - e.OldStartingIndex - 1];
                        LayerCanvas.Children.RemoveAt(total_actors - e.OldStartingIndex - 1);
                        // The mirror uses the count taken before the removal, so the new position
                        // lands on the reversed slot of the full list.
                        LayerCanvas.Children.Insert(total_actors - e.NewStartingIndex - 1, item);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                default:
                    break;
            }
        }

        #endregion

        #region Other Public Methods

        public void AddActorInstance(Actor data)
        {
            if (data != null)
            {
                if (data.SceneEditorRepresentation == null)
                {
                    VectorFrame vf = VectorFrame.CreateInstance(this, data);
                    this.LayerCanvas.Children.Add(vf);
                    VectorFrame.Selected = vf;
                    // Keyboard commands act on the new selection.
                    KeyboardModel.Instance.LibraryItem = VectorFrame.SelectionGroup;
                }
            }
            MainPage.Instance.CurrentActor = data;
        }

        public void RemoveActorInstance(Actor data)
        {
            if (data != null && data.SceneEditorRepresentation != null)
            {
                VectorFrame vf = data.SceneEditorRepresentation;
                LayerCanvas.Children.Remove(vf);
                VectorFrame.ReleaseInstance(vf);
                data.SceneEditorRepresentation = null;
            }
        }

        public void CloneActorInstance(VectorFrame sender)
        {
            // Copy all actor behaviors
            Actor clone_actor = Actor.DeepClone(sender.ActorData);
            int index = this.LayerCanvas.Children.IndexOf(sender);
            // The clone goes in at the child index below the source's, and 0 when the source is the
            // bottom child. Canvas children mirror the layer's actors, so the layer index counts
            // from the end.
            index = (index - 1) >= 0 ? index - 1 : 0;
            this.LayerCanvas.Children.Insert(index, VectorFrame.CreateInstance(this, clone_actor));
            this.LogicalLayer.AddActor(clone_actor, this.LayerCanvas.Children.Count - 1 - index);
        }
        
        public void RemoveVectorFrame(VectorFrame target)
        {
            this.LayerCanvas.Children.Remove(target);
            // The frame is removed from the canvas before the layer is told, so the Remove case
            // finds nothing left to take out.
            m_layer.RemoveActor(target.ActorData, true);
            VectorFrame.ReleaseInstance(target);
            // The first canvas child becomes current. When no children remain, CurrentActor is
            // left unchanged.
            if (LayerCanvas.Children.Count != 0)
            {
                VectorFrame child = LayerCanvas.Children[0] as VectorFrame;
                if (child != null)
                {
                    MainPage.Instance.CurrentActor = child.ActorData;
                }
                else
                {
                    MainPage.Instance.CurrentActor = null;
                }
            }
        }

        #endregion

        #region Other Private Methods

        private void SetSize(SizeAttribute size)
        {
            // A negative width or height is ignored, and the canvas keeps its earlier size.
            if (size.Width.Value >= 0 && size.Height.Value >= 0)
            {
                this.LayerCanvas.Width = size.Width.Value;
                this.LayerCanvas.Height = size.Height.Value;
            }
        }
      
        #endregion

        #region Layer Arrange Commands

        public void RequestSendToFront(VectorFrame sender)
        {
            // Set before the layer changes so that ActorsChanged reuses the frame rather than
            // creating or dropping it.
            s_movingActor = sender.ActorData;
            // Arrange the LayerEditors to make this sender the first one. 
            Actor target = sender.ActorData;
            Scene scene = MainPage.Instance.CurrentScene;
            Layer next = scene.Layers.FirstOrDefault();
            if (next != null)
            {
                // The removal and the insertion are one undo step.
                using (UndoManager.BeginTransaction())
                {
                    m_layer.RemoveActor(target, false);
                    next.AddActor(target, 0);
                }
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                MainPage.Instance.LibraryTabView.LayerNavigation.LayoutCommandRequestSelect(target, next);
            }),System.Windows.Threading.DispatcherPriority.Background);

            // The move is over: the actor is no longer kept as moving.
            s_movingActor = null;
        }

        public void RequestSendToBack(VectorFrame sender)
        {
            s_movingActor = sender.ActorData;
            // Arrange the LayerEditors to make this sender the last one. 
            Actor target = sender.ActorData;
            Scene scene = MainPage.Instance.CurrentScene;
            Layer next = scene.Layers.LastOrDefault();
            if (next != null)
            {
                using (UndoManager.BeginTransaction())
                {
                    m_layer.RemoveActor(target, false);
                    next.AddActor(target, -1);
                }
            }

            // I know this looks silly, but if you move the layer that
            //  the clone is to then select the actor data is gone. 
            //  So, we have to wait until after the child is moved to
            //  select it so it has been properly placed in the layer. 
            Dispatcher.BeginInvoke(new Action(() =>
            {
                MainPage.Instance.LibraryTabView.LayerNavigation.LayoutCommandRequestSelect(target, next);
            }), System.Windows.Threading.DispatcherPriority.Background);

            // The move is over: the actor is no longer kept as moving.
            s_movingActor = null;
        }

        public void RequestSendForward(VectorFrame sender)
        {
            s_movingActor = sender.ActorData;
            // Arrange the LayerEditors to make this sender +1 in the list. 
            Actor target = sender.ActorData;
            Scene scene = MainPage.Instance.CurrentScene;
            // The layer's first actor is already front-most, so going forward moves it to the end
            // of the previous layer. When there is no previous layer, nothing moves.
            if (m_layer.Actors.First() == target)
            {
                int index = scene.Layers.IndexOf(m_layer);
                Layer prev = null;
                if (index - 1 >= 0)
                {
                    prev = scene.Layers[index - 1];
                }

                if (prev != null)
                {
                    using (UndoManager.BeginTransaction())
                    {
                        m_layer.RemoveActor(target, false);
                        prev.AddActor(target, -1);
                    }

                    // I know this looks silly, but if you move the layer that
                    //  the clone is to then select the actor data is gone. 
                    //  So, we have to wait until after the child is moved to
                    //  select it so it has been properly placed in the layer. 
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MainPage.Instance.LibraryTabView.LayerNavigation.LayoutCommandRequestSelect(target, prev);
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
            else
            {
                int index = m_layer.Actors.IndexOf(target);
                // The actor is moved onto the position of the one just ahead of it. The index is
                // never 0 here, because the first actor took the branch above.
                m_layer.Actors.Move(target, m_layer.Actors[index - 1]);

                // I know this looks silly, but if you move the layer that
                //  the clone is to then select the actor data is gone. 
                //  So, we have to wait until after the child is moved to
                //  select it so it has been properly placed in the layer. 
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    MainPage.Instance.LibraryTabView.LayerNavigation.LayoutCommandRequestSelect(target, m_layer);
                }), System.Windows.Threading.DispatcherPriority.Background);
            }

            // The move is over: the actor is no longer kept as moving.
            s_movingActor = null;
        }

        public void RequestSendBackward(VectorFrame sender)
        {
            s_movingActor = sender.ActorData;
            // Arrange the LayerEditors to make this sender -1 in the list. 
            Actor target = sender.ActorData;
            Scene scene = MainPage.Instance.CurrentScene;
            // The last actor moves to the start of the next layer. The bottom layer's last actor
            // stays where it is.
            if (m_layer.Actors.Last() == target)
            {
                int index = scene.Layers.IndexOf(m_layer);
                Layer next = null;
                if (index + 1 < scene.Layers.Count)
                {
                    next = scene.Layers[index + 1];
                }

                if (next != null)
                {
                    using (UndoManager.BeginTransaction())
                    {
                        m_layer.RemoveActor(target, false);
                        next.AddActor(target, 0);
                    }

                    // I know this looks silly, but if you move the layer that
                    //  the clone is to then select the actor data is gone. 
                    //  So, we have to wait until after the child is moved to
                    //  select it so it has been properly placed in the layer. 
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MainPage.Instance.LibraryTabView.LayerNavigation.LayoutCommandRequestSelect(target, next);
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
            else
            {
                int index = m_layer.Actors.IndexOf(target);
                // The index is always below Count minus one here, because the last actor took the
                // branch above.
                m_layer.Actors.Move(target, m_layer.Actors[index + 1]);

                // I know this looks silly, but if you move the layer that
                //  the clone is to then select the actor data is gone. 
                //  So, we have to wait until after the child is moved to
                //  select it so it has been properly placed in the layer. 
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    MainPage.Instance.LibraryTabView.LayerNavigation.LayoutCommandRequestSelect(target, m_layer);
                }), System.Windows.Threading.DispatcherPriority.Background);
            }

            // The move is over: the actor is no longer kept as moving.
            s_movingActor = null;
        }

        #endregion

        #endregion Methods

        #region Event Handlers

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            IDataObject dataObject = GSClipboard.GetDataObject();
            Actor actor = dataObject.GetData(typeof(Actor)) as Actor;
            if (actor != null)
            {
                Actor added_object = Actor.DeepClone(actor);
                // The pasted copy gets a fresh id so it never shares one with the clipboard actor.
                added_object.Id = KeyGenerator.GenerateRandomObjectKey();
                // The mouse position is turned into scene coordinates: the scroll offset is added
                // and the centring margin of the click catcher is taken away.
                Point point = DrataZo.Utility.CorrectMouseMethods.CorrectGetPosition(m_scene);
                point.X += m_scene.m_sceneScrollViewer.HorizontalOffset;
                point.X -= 0.5 * (m_scene.m_clickCatcher.ActualWidth - m_scene.SceneCanvas.Width);
                point.Y += m_scene.m_sceneScrollViewer.VerticalOffset;
                // Y is flipped so that it runs upward from the bottom edge of the scene canvas.
                point.Y = m_scene.SceneCanvas.Height + 0.5 * (this.m_scene.m_clickCatcher.ActualHeight - m_scene.SceneCanvas.Height) - point.Y;
                point.X = Math.Round(point.X);
                point.Y = Math.Round(point.Y);
                ((added_object.Attributes.GetAttribute("position") as PointAttribute).X).Value = point.X;
                ((added_object.Attributes.GetAttribute("position") as PointAttribute).Y).Value = point.Y;
                // The frame is added at the end of the canvas, on top, and the actor goes at the
                // start of the layer, index 0, so both orders stay mirrored.
                this.LayerCanvas.Children.Add(VectorFrame.CreateInstance(this, added_object));
                m_layer.AddActor(added_object, 0);
            }
        }

        #endregion
    }
}
