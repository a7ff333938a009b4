using System.Linq;
using System.Windows.Input;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.Undo;
using DrataZo.Utility;
using DrataZo.Xaml.Controls;

namespace DrataZo.Xaml.ViewModel.Navigation
{
    /// <summary>
    /// The layer tree of one scene: its layers, each holding its actors. Adds and removes layers
    /// and actors, and moves them by drag (an actor dragged with Ctrl is copied).
    /// </summary>
    public class LayerNavigationTreeViewModel : CategoryViewModel
    {
        private readonly Scene m_scene;

        public LayerNavigationTreeViewModel(Scene scene)
        {
            m_scene = scene;
        }

        public UndoableList<Layer> RootItems
        {
            get { return m_scene.Layers; }
        }

        /// <summary>
        /// A new layer named "Layer N" goes on top (index 0) and becomes the selected layer.
        /// </summary>
        public override void Add()
        {
            var layer = new Layer();
            using (UndoManager.IgnoreChanges())
            {
                layer.Id = KeyGenerator.GenerateRandomObjectKey();
                layer.Attributes = new AttributeList();
                layer.Attributes.Add(new TextAttribute { Id = "name", Text = string.Format("{0} {1}", "Layer".ToLocalizedString(), m_scene.Layers.Count + 1) });
                layer.PostDeserialize();
            }
            m_scene.Layers.Insert(0, layer);
            m_scene.CurrentlySelectedLayer = layer;
        }

        /// <summary>
        /// A layer leaves the scene, the selected layer moving to the first one left; an actor
        /// leaves its layer.
        /// </summary>
        public override void Remove(object item)
        {
            if (item is Layer)
            {
                m_scene.Layers.Remove(item as Layer);
                if (m_scene.CurrentlySelectedLayer == item)
                    m_scene.CurrentlySelectedLayer = m_scene.Layers.FirstOrDefault();
            }
            else if (item is Actor)
            {
                var layer = (item as Actor).PathParent as Layer;
                if (layer != null)
                    layer.RemoveActor(item as Actor, true);
            }
        }

        /// <summary>
        /// A layer dropped on a layer takes its place. An actor dropped on a layer goes to the end
        /// of it; dropped on an actor it takes that actor's place, in whichever layer.
        /// </summary>
        public override void MoveItem(object source, object target)
        {
            if (source is Layer && target is Layer && source != target)
            {
                m_scene.Layers.Move(source as Layer, target as Layer);
                return;
            }

            var actor = source as Actor;
            var from = actor == null ? null : actor.PathParent as Layer;
            var to = target is Actor ? (target as Actor).PathParent as Layer : target as Layer;
            if (from == null || to == null || actor == target)
                return;

            using (UndoManager.BeginTransaction())
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    to.AddActor(Actor.DeepClone(actor), target is Actor ? to.Actors.IndexOf(target as Actor) : -1);
                }
                else if (from == to)
                {
                    if (target is Actor)
                        from.Actors.Move(actor, target as Actor);
                }
                else
                {
                    // The layer editors keep the actor's frame while it changes layers.
                    LayerEditor.MovingActor = actor;
                    from.RemoveActor(actor, false);
                    to.AddActor(actor, target is Actor ? to.Actors.IndexOf(target as Actor) : -1);
                    LayerEditor.MovingActor = null;
                }
            }
        }
    }
}
