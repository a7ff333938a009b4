using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects.Behaviors;
using DrataZo.GameObjects.Resources;
using DrataZo.Undo;
using DrataZo.Xaml.Controls;
using Attribute = DrataZo.GameObjects.Attributes.Attribute;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// An actor. A prototype lives in the game's actor library and holds every attribute; an
    /// instance placed on a layer names its prototype and holds only the attributes it overrides
    /// ("position", "size", "rotation"...), taking the others from the prototype. Its path is
    /// "self".
    /// </summary>
    [Serializable]
    [XmlRoot("actor")]
    public class Actor : IType, IId, IPathNode, IInstancedAttributeHolder, IInstancedAspectHolder, PostDeserializable, IAttributeGridChild, IHasProperties, INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Private Fields

        private string m_id;

        private bool m_unlocked;

        private AttributeList m_attributes;

        private Aspects m_aspects = new Aspects();

        private readonly UndoableList<Behavior> m_behaviors = new UndoableList<Behavior>();

        private ObservableCollection<string> m_tags;

        #endregion

        #region Constructor

        public Actor()
        {
            // A behavior that joins the list takes the actor as its parent, so its attribute
            // paths resolve.
            m_behaviors.CollectionChanged += Behaviors_CollectionChanged;
        }

        #endregion

        #region Properties

        [XmlIgnore]
        public string Type
        {
            get { return "actor"; }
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

        /// <summary>
        /// The Id of the prototype of an instance; null for a prototype.
        /// </summary>
        [XmlAttribute("prototype")]
        public string Prototype { get; set; }

        /// <summary>
        /// True for an instance that has behaviors of its own instead of its prototype's.
        /// </summary>
        [XmlAttribute("unlocked")]
        [DefaultValue(false)]
        public bool Unlocked
        {
            get { return m_unlocked; }
            set
            {
                OnPropertyChanging("Unlocked");
                m_unlocked = value;
                OnPropertyChanged("Unlocked");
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

        [XmlElement("aspects")]
        public Aspects Aspects
        {
            get { return m_aspects; }
            set
            {
                OnPropertyChanging("Aspects");
                m_aspects = value;
                m_aspects.PathParent = this;
                OnPropertyChanged("Aspects");
            }
        }

        [XmlArray("behaviors")]
        [XmlArrayItem("behavior")]
        public UndoableList<Behavior> Behaviors
        {
            get { return m_behaviors; }
        }

        /// <summary>
        /// The actor's own "name" attribute; null on an instance that takes its prototype's name.
        /// </summary>
        [XmlIgnore]
        public Attribute Name
        {
            get { return m_attributes["name"]; }
        }

        [XmlIgnore]
        public PointAttribute Position
        {
            get { return m_attributes["position"] as PointAttribute; }
        }

        /// <summary>
        /// The actor's tags, kept in step with its tab-separated "tags" attribute; null when the
        /// actor has no such attribute of its own.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<string> Tags
        {
            get { return m_tags; }
        }

        /// <summary>
        /// The prototype of an instance, looked up in the current game by Prototype; null for a
        /// prototype.
        /// </summary>
        [XmlIgnore]
        public IAttributeHolder PrototypeInterface
        {
            get { return FindPrototype(); }
        }

        [XmlIgnore]
        public IAspectHolder PrototypeAspectInterface
        {
            get { return FindPrototype(); }
        }

        [XmlIgnore]
        public AttributeGrid ParentGrid { get; set; }

        /// <summary>
        /// The frame that shows this actor on the scene canvas.
        /// </summary>
        [XmlIgnore]
        public VectorFrame SceneEditorRepresentation { get; set; }

        /// <summary>
        /// The frame of the actor this one was cloned from on the canvas.
        /// </summary>
        [XmlIgnore]
        public VectorFrame CloneParentFrame { get; set; }

        private Actor FindPrototype()
        {
            if (String.IsNullOrEmpty(Prototype) || ProjectManager.Instance.Game == null)
            {
                return null;
            }
            return ProjectManager.Instance.Game.FindPrototype(Prototype);
        }

        #endregion

        #region Cloning

        /// <summary>
        /// A full copy, behaviors included, with a new Id and the same parent, made outside the
        /// undo stack.
        /// </summary>
        public static Actor DeepClone(Actor source)
        {
            Actor clone;
            using (UndoManager.IgnoreChanges())
            {
                var writer = new StringWriter();
                Serializer.WriteXml(writer, source);
                clone = Serializer.ReadXml<Actor>(new StringReader(writer.ToString()));
                clone.Id = KeyGenerator.GenerateRandomObjectKey();
                clone.PathParent = source.PathParent;
                clone.PostDeserialize();
            }
            return clone;
        }

        #endregion

        #region Image

        /// <summary>
        /// Shows the image on the actor and gives the actor the image's size, as one undo step.
        /// An instance gets its own copies of the prototype's "image" and "size" first.
        /// </summary>
        public void SetImage(ImageResource image)
        {
            using (UndoManager.BeginTransaction())
            {
                OwnAttribute("image").Text = image.Name;

                var size = OwnAttribute("size") as SizeAttribute;
                var bitmap = image.Bitmap;
                if (size != null && bitmap != null)
                {
                    size.Width.Value = bitmap.PixelWidth;
                    size.Height.Value = bitmap.PixelHeight;
                }
            }
        }

        /// <summary>
        /// Sets the project image of that name; a name the project does not hold is only written
        /// into the "image" attribute.
        /// </summary>
        public void SetImage(string name)
        {
            var image = ProjectManager.Instance.Images.FirstOrDefault(i => i.Name == name);
            if (image != null)
            {
                SetImage(image);
            }
            else
            {
                OwnAttribute("image").Text = name;
            }
        }

        private Attribute OwnAttribute(string id)
        {
            var attribute = m_attributes[id];
            var prototype = FindPrototype();
            if (attribute == null && prototype != null && prototype.Attributes[id] != null)
            {
                attribute = m_attributes.AddCopy(prototype.Attributes[id]);
            }
            return attribute;
        }

        #endregion

        #region Fonts

        /// <summary>
        /// Adds the "font" of each of the actor's behaviors, nested ones included.
        /// </summary>
        public void GetFontsUsed(ref HashSet<string> fontList)
        {
            AddFontsUsed(m_behaviors, fontList);
        }

        private static void AddFontsUsed(IEnumerable<Behavior> behaviors, HashSet<string> fontList)
        {
            foreach (var behavior in behaviors)
            {
                var font = behavior.Attributes != null ? behavior.Attributes["font"] : null;
                if (font != null && !String.IsNullOrEmpty(font.Text))
                {
                    fontList.Add(font.Text);
                }
                if (behavior.Behaviors != null)
                {
                    AddFontsUsed(behavior.Behaviors, fontList);
                }
                if (behavior.ElseBehaviors != null)
                {
                    AddFontsUsed(behavior.ElseBehaviors, fontList);
                }
            }
        }

        #endregion

        #region Post Deserialization

        /// <summary>
        /// Links the attributes, aspects and behaviors to the actor and reads the tags.
        /// </summary>
        public void PostDeserialize()
        {
            Attributes.PathParent = this;
            Aspects.PathParent = this;

            foreach (var behavior in m_behaviors)
            {
                behavior.PathParent = this;
                behavior.PostDeserialize();
            }

            var tagsAttribute = m_attributes["tags"];
            if (tagsAttribute != null)
            {
                m_tags = new ObservableCollection<string>(SplitTags(tagsAttribute.Text));
                m_tags.CollectionChanged += Tags_CollectionChanged;
                tagsAttribute.PropertyChanged += TagsAttribute_PropertyChanged;
            }
        }

        #endregion

        #region Tags

        private static IEnumerable<string> SplitTags(string text)
        {
            return (text ?? String.Empty).Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Writes the tags into the attribute; that change is what undo records.
        /// </summary>
        private void Tags_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var text = String.Join("\t", m_tags);
            var tagsAttribute = m_attributes["tags"];
            if (tagsAttribute.Text != text)
            {
                tagsAttribute.Text = text;
            }
        }

        /// <summary>
        /// Reads the tags back when the attribute changes by another way, such as an undo.
        /// </summary>
        private void TagsAttribute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var tags = SplitTags(((Attribute)sender).Text).ToList();
            if (tags.SequenceEqual(m_tags))
            {
                return;
            }

            m_tags.CollectionChanged -= Tags_CollectionChanged;
            m_tags.Clear();
            foreach (var tag in tags)
            {
                m_tags.Add(tag);
            }
            m_tags.CollectionChanged += Tags_CollectionChanged;
        }

        private void Behaviors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Behavior behavior in e.NewItems)
                {
                    behavior.PathParent = this;
                }
            }
        }

        #endregion

        #region Traversal

        [XmlIgnore]
        public IPathNode PathParent { get; set; }

        public string GetPathFromNode()
        {
            return "self";
        }

        public string GetGUIPathFromNode()
        {
            return "self";
        }

        /// <summary>
        /// "attributes" resolves in the actor's own list, then in its prototype's; "aspects" in
        /// its aspects. Anything else is the actor itself.
        /// </summary>
        public IPathNode GetNodeFromPath(string[] path, int depth)
        {
            if (depth >= path.Length)
            {
                return this;
            }
            else if (path[depth] == "attributes")
            {
                var node = m_attributes.GetNodeFromPath(path, depth + 1);
                var prototype = FindPrototype();
                if (node == null && prototype != null)
                {
                    node = prototype.Attributes.GetNodeFromPath(path, depth + 1);
                }
                return node;
            }
            else if (path[depth] == "aspects")
            {
                return m_aspects.GetNodeFromPath(path, depth + 1);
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
