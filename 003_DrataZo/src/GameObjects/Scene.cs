using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;
using DrataZo.Undo;
using DrataZo.Utility;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// A scene of the game: its layers of actor instances and its attributes, among them "size",
    /// the background "color" and the "camera" rectangle (origin, size, trackingArea). Its path is
    /// "scene".
    /// </summary>
    [Serializable]
    [XmlRoot("scene")]
    public class Scene : IType, IId, IName, IAttributeHolder, IPathNode, PostDeserializable, IImageHolder, IHasProperties, INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Private Fields

        private string m_id;

        private string m_name;

        private AttributeList m_attributes;

        private readonly UndoableList<Layer> m_layers = new UndoableList<Layer>();

        private Layer m_currentlySelectedLayer;

        private BitmapImage m_bitmapImage;

        private static readonly NextPrevList ms_nextPrev = new NextPrevList
        {
            new GameObjects.NextPrev("next", UtilityMethods.ToLocalizedString("Next")),
            new GameObjects.NextPrev("previous", UtilityMethods.ToLocalizedString("Previous")),
            new GameObjects.NextPrev("index", UtilityMethods.ToLocalizedString("Index"))
        };

        #endregion

        #region Constructor

        public Scene()
        {
            // A layer that joins the list, also through Layers directly, takes this scene as its
            // parent.
            m_layers.CollectionChanged += Layers_CollectionChanged;
        }

        private void Layers_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Layer layer in e.NewItems)
                {
                    layer.PathParent = this;
                }
            }
        }

        #endregion

        #region Properties

        [XmlIgnore]
        public string Type
        {
            get { return "scene"; }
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

        [XmlAttribute("name")]
        public string Name
        {
            get { return m_name; }
            set
            {
                OnPropertyChanging("Name");
                m_name = value;
                OnPropertyChanged("Name");
            }
        }

        [XmlArray("layers")]
        [XmlArrayItem("layer")]
        public UndoableList<Layer> Layers
        {
            get { return m_layers; }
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

        [XmlIgnore]
        public SizeAttribute Size
        {
            get { return Attributes["size"] as SizeAttribute; }
        }

        /// <summary>
        /// The layer that new and pasted actors go to; the first layer after loading.
        /// </summary>
        [XmlIgnore]
        public Layer CurrentlySelectedLayer
        {
            get { return m_currentlySelectedLayer; }
            set
            {
                OnPropertyChanging("CurrentlySelectedLayer");
                m_currentlySelectedLayer = value;
                OnPropertyChanged("CurrentlySelectedLayer");
            }
        }

        /// <summary>
        /// The choices of the Change Scene behavior beside the scenes themselves.
        /// </summary>
        public static NextPrevList NextPrev
        {
            get { return ms_nextPrev; }
        }

        #endregion

        #region Bitmap

        /// <summary>
        /// The scene's screenshot, screenshots/&lt;Id&gt;.png, or the packaged project icon while the
        /// scene has none.
        /// </summary>
        public void InitImage()
        {
            OnPropertyChanging("Bitmap");

            string screenshot = ProjectManager.Instance.FullProjectPath + Globals.GSScreenshotsPath + Id + ".png";
            Uri img = File.Exists(screenshot) ? new Uri(screenshot) : new Uri("pack://application:,,,/Images/project-icon.png");

            m_bitmapImage = new BitmapImage();
            m_bitmapImage.BeginInit();
            m_bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            m_bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            m_bitmapImage.UriSource = img;
            m_bitmapImage.EndInit();
            m_bitmapImage.Freeze();

            OnPropertyChanged("Bitmap");
        }

        [XmlIgnore]
        public BitmapImage Bitmap
        {
            get
            {
                if (m_bitmapImage == null)
                {
                    InitImage();
                }
                return m_bitmapImage;
            }
        }

        #endregion

        #region Creation

        /// <summary>
        /// Builds a scene from Data/ScenePrototype.xml with a new Id, sized for the resolution
        /// index. The initial scene of a new game is named by its caller; any other is named
        /// after the number of scenes of the current game.
        /// </summary>
        public static Task<Scene> CreateNewScene(int resolution, bool isInitial)
        {
            return Task.Run(() =>
            {
                Scene scene;
                using (UndoManager.IgnoreChanges())
                {
                    scene = Serializer.ReadXmlResource<Scene>("Data/ScenePrototype.xml");
                    scene.Id = KeyGenerator.GenerateRandomObjectKey();
                    scene.PostDeserialize();
                    scene.SetResolution((short)resolution);

                    if (!isInitial)
                    {
                        scene.Name = string.Format("{0} {1}", UtilityMethods.ToLocalizedString("Scene"), ProjectManager.Instance.Game.Scenes.Count + 1);
                    }
                }
                return scene;
            });
        }

        /// <summary>
        /// A full copy with a new Id, made outside the undo stack.
        /// </summary>
        public static Scene DeepClone(Scene source)
        {
            Scene clone;
            using (UndoManager.IgnoreChanges())
            {
                var writer = new StringWriter();
                Serializer.WriteXml(writer, source);
                clone = Serializer.ReadXml<Scene>(new StringReader(writer.ToString()));
                clone.Id = KeyGenerator.GenerateRandomObjectKey();
                clone.PostDeserialize();
            }
            return clone;
        }

        /// <summary>
        /// Sizes the scene and its camera to the display size of the resolution index; the
        /// camera's tracking area becomes the whole camera. An unknown index falls back to the
        /// iPhone landscape entry, as Game.SetDisplaySize does.
        /// </summary>
        public void SetResolution(short resolution)
        {
            KeyValuePair<int, int> size;
            if (!ProjectManager.Instance.ResolutionTable.TryGetValue((Globals.GSDeviceResolution)resolution, out size))
            {
                ProjectManager.Instance.ResolutionTable.TryGetValue(Globals.GSDeviceResolution.GSResolutionIPhoneLandscape, out size);
            }

            SetSize(Size, size);

            var camera = Attributes["camera"] as RectangleAttribute;
            if (camera != null)
            {
                SetSize(camera["size"] as SizeAttribute, size);
                SetSize(camera["trackingArea"] as SizeAttribute, size);
            }
        }

        private static void SetSize(SizeAttribute attribute, KeyValuePair<int, int> size)
        {
            if (attribute != null)
            {
                attribute.Width.Value = size.Key;
                attribute.Height.Value = size.Value;
            }
        }

        #endregion

        #region Fonts

        public void GetFontsUsed(ref HashSet<string> fontList)
        {
            foreach (var layer in m_layers)
            {
                foreach (var actor in layer.Actors)
                {
                    actor.GetFontsUsed(ref fontList);
                }
            }
        }

        #endregion

        #region Post Deserialization

        /// <summary>
        /// Links the attributes and the layers, and through them the actors, to their parents.
        /// </summary>
        public void PostDeserialize()
        {
            Attributes.PathParent = this;

            foreach (var layer in m_layers)
            {
                layer.PathParent = this;
                layer.PostDeserialize();
            }

            CurrentlySelectedLayer = m_layers.FirstOrDefault();
        }

        #endregion

        #region Traversal

        [XmlIgnore]
        public IPathNode PathParent { get; set; }

        public string GetPathFromNode()
        {
            return "scene";
        }

        public string GetGUIPathFromNode()
        {
            return "scene";
        }

        /// <summary>
        /// "attributes" resolves in the scene's list, "layers" through the layer with the next
        /// segment as its Id; anything else is the scene itself.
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
            else if (path[depth] == "layers" && depth + 1 < path.Length)
            {
                var layer = m_layers.FirstOrDefault(l => l.Id == path[depth + 1]);
                return layer != null ? layer.GetNodeFromPath(path, depth + 2) : null;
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
