using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;
using DrataZo.Undo;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// One layer of a scene: the actor instances placed on it, in drawing order, and its
    /// attributes ("name"). Its path is scene.layers.&lt;Id&gt;.
    /// </summary>
    [Serializable]
    [XmlRoot("layer")]
    public class Layer : IType, IId, IAttributeHolder, IPathNode, PostDeserializable, IHasProperties, INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Private Fields

        private string m_id;

        private AttributeList m_attributes;

        private readonly UndoableList<Actor> m_actors = new UndoableList<Actor>();

        #endregion

        #region Constructor

        public Layer()
        {
            // An actor that joins the list, also through Actors directly, takes this layer as its
            // parent.
            m_actors.CollectionChanged += Actors_CollectionChanged;
        }

        #endregion

        #region Properties

        [XmlIgnore]
        public string Type
        {
            get { return "layer"; }
        }

        [XmlAttribute("id")]
        public string Id
        {
            get { return m_id; }
            set
            {
                OnPropertyChanging("Id");
                m_id = value;
                OnPropertyChanged("Id");
            }
        }

        [XmlElement("attributes")]
        public AttributeList Attributes
        {
            get { return m_attributes; }
            set
            {
                OnPropertyChanging("Attributes");
                m_attributes = value;
                if (m_attributes != null)
                {
                    m_attributes.PathParent = this;
                }
                OnPropertyChanged("Attributes");
            }
        }

        [XmlArray("actors")]
        [XmlArrayItem("actor")]
        public UndoableList<Actor> Actors
        {
            get { return m_actors; }
        }

        #endregion

        #region Actor Management

        /// <summary>
        /// Inserts the actor at index, or appends it when index is -1. Undo removes it again, so
        /// both methods must keep these names and signatures.
        /// </summary>
        public void AddActor(Actor actor, int index)
        {
            if (index < 0)
            {
                index = m_actors.Count;
            }

            using (UndoManager.IgnoreChanges())
            {
                m_actors.Insert(index, actor);
            }

            UndoManager.LogMethodChange(this, "RemoveActor", new object[] { actor, true }, "AddActor", new object[] { actor, index });
        }

        /// <summary>
        /// Takes the actor off this layer. With delete the actor leaves the scene and loses its
        /// parent; without it the actor is being moved to another layer, which becomes its parent.
        /// Undo puts it back at the same index.
        /// </summary>
        public void RemoveActor(Actor actor, bool delete)
        {
            int index = m_actors.IndexOf(actor);
            if (index < 0)
            {
                return;
            }

            using (UndoManager.IgnoreChanges())
            {
                m_actors.RemoveAt(index);
            }

            if (delete)
            {
                actor.PathParent = null;
            }

            UndoManager.LogMethodChange(this, "AddActor", new object[] { actor, index }, "RemoveActor", new object[] { actor, delete });
        }

        private void Actors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Actor actor in e.NewItems)
                {
                    actor.PathParent = this;
                }
            }
        }

        #endregion

        #region Post Deserialization

        public void PostDeserialize()
        {
            Attributes.PathParent = this;

            foreach (var actor in m_actors)
            {
                actor.PathParent = this;
                actor.PostDeserialize();
            }
        }

        #endregion

        #region Traversal

        [XmlIgnore]
        public IPathNode PathParent { get; set; }

        public string GetPathFromNode()
        {
            return PathParent.GetPathFromNode() + ".layers." + Id;
        }

        public string GetGUIPathFromNode()
        {
            var name = Attributes["name"];
            return PathParent.GetGUIPathFromNode() + "." + (name != null ? name.Text : Id);
        }

        /// <summary>
        /// "attributes" resolves in the layer's list, "actors" through the actor with the next
        /// segment as its Id; anything else is the layer itself.
        /// </summary>
        public IPathNode GetNodeFromPath(string[] path, int depth)
        {
            if (depth >= path.Length)
            {
                return this;
            }
            else if (path[depth] == "attributes")
            {
                return Attributes.GetNodeFromPath(path, depth + 1);
            }
            else if (path[depth] == "actors" && depth + 1 < path.Length)
            {
                var actor = m_actors.FirstOrDefault(a => a.Id == path[depth + 1]);
                return actor != null ? actor.GetNodeFromPath(path, depth + 2) : null;
            }

            return this;
        }

        #endregion

        #region Property Changed

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        protected void OnPropertyChanging(string name)
        {
            var handler = PropertyChanging;
            if (handler != null)
            {
                handler(this, new PropertyChangingEventArgs(name));
            }
        }

        #endregion
    }
}
