/*
 * Holds one project's root data and keeps its parts in step. XML reading fills the metadata, the
 * attribute list and the reference lists. PostDeserialize must then run to build the preview
 * image, fill the actor-tag list from its text attribute, wire tag syncing and add a missing
 * random seed. Prototypes and scenes are stored twice: serialized reference lists give membership
 * and order, and unserialized lists hold the loaded objects. The Prototypes and Scenes getters
 * join the two in reference order. Changes are sent to the UndoManager either as grouped
 * transactions or as paired method calls that undo each other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;
using DrataZo.Tables;
using DrataZo.Undo;
using DrataZo.Utility;
using DrataZo.Xaml;
using DrataZo.Xaml.Controls;
using Attribute = DrataZo.GameObjects.Attributes.Attribute;

namespace DrataZo.GameObjects
{
	/// <summary>
	/// Root object written to and read from XML as the game element; most members raise
	/// PropertyChanging before and PropertyChanged after a value is stored.
	/// </summary>
	[Serializable]
    [XmlRoot("game")]
    public class Game : IType, IGSCVersion, IPGFVersion, IAttributeHolder, IPathNode, PostDeserializable, IAttributeGridChild, IHasProperties, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Set by the first Dispose call; later calls return at once.
        /// </summary>
        private bool m_disposed = false;

	    private short m_resolutionIndependence;
        private short m_resolution;

        /// <summary>
        /// Static, so one snapshot is shared by every Game in the process: the first Attributes
        /// assignment fills it, and later assignments merge from it.
        /// </summary>
        private static AttributeList ms_defaultAttributes;

        private AttributeList m_attributes;

        private AttributeList m_plugins;

        /// <summary>
        /// Cached preview image, built by InitImage and read through Bitmap.
        /// </summary>
        private BitmapImage m_bitmapImage;

        /// <summary>
        /// Created in the constructor and kept out of both m_scenes and m_sceneRefs; it only
        /// appears as the first entry of InAppPurchaseItemSceneItemsSource.
        /// </summary>
        private Scene m_inAppPurchaseItemDontChangePlaceholderScene;

        #endregion

        #region Constructor

        /// <summary>
        /// Runs under IgnoreChanges so that building the placeholder scene and hooking the
        /// reference list leave no undo entries.
        /// </summary>
        public Game()
        {
            using (UndoManager.IgnoreChanges())
            {
                Scene scene = Serializer.ReadXmlResource<Scene>("Data/ScenePrototype.xml");
                // A fresh random key stops the placeholder's Id from matching the prototype
                // scene's Id or any other scene built from the same resource.
                scene.Id = KeyGenerator.GenerateRandomObjectKey();
                scene.PostDeserialize();
                scene.Name = "Don't Change";
                m_inAppPurchaseItemDontChangePlaceholderScene = scene;

                // Hooked here for the initial list; the PrototypeReferences setter moves the hook
                // whenever the list is replaced.
                m_prototypeRefs.CollectionChanged += PrototypeRefs_CollectionChanged;
            }
        }

        #endregion

        #region Destructor

        ~Game()
        {
            // Called with false from the finalizer, so no managed objects are touched on this
            // path.
            Dispose(false);
        }

        #endregion

        #region Disposal

        public void Dispose()
        {
            Dispose(true);
            // Once Dispose has run, the finalizer is not needed, and this keeps the collector from
            // calling it.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only flips m_disposed; the flag makes repeated calls return early, and subclasses can
        /// override to add cleanup.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            m_disposed = true;
        }

        #endregion

        #region Private Defs Methods

        /// <summary>
        /// Example: the first game whose attributes are set supplies the defaults as a deep copy.
        /// For every game after that, MergeFrom applies those defaults to the new list, by whatever
        /// rules AttributeList gives it.
        /// </summary>
        private void VerifyAttributes()
        {
            if (Game.ms_defaultAttributes == null)
            {
                ms_defaultAttributes = (AttributeList)m_attributes.DeepClone();
            }
            else
            {
                m_attributes.MergeFrom(ms_defaultAttributes);
            }
        }

        #endregion

        #region Type, GSCVersion and PGFVersion

        [XmlIgnore]
        public string Type
        {
            // Constant type tag, excluded from XML.
            get { return "game"; }
        }

        #endregion

        #region Poperty Changed

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises nothing when no handler is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        protected void OnPropertyChanging(string name)
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, new System.ComponentModel.PropertyChangingEventArgs(name));
            }
        }

        #endregion

        #region Load Game File

        /// <summary>
        /// Adds to the caller's set, so fonts from earlier calls are kept and repeats are dropped.
        /// It walks every loaded prototype and scene, including any that have no reference entry.
        /// </summary>
        public void GetFontsUsed(ref HashSet<String> fontList)
        {
            foreach (var actor in m_prototypes)
            {
                actor.GetFontsUsed(ref fontList);
            }

            foreach (var scene in m_scenes)
            {
                scene.GetFontsUsed(ref fontList);
            }
        }

        #endregion

        #region Save Json

        protected string m_gscVersion = "";
        protected string m_pgfVersion = "";

        [XmlAttribute("GSCVersion")]
        public virtual string GSCVersion
        {
            // Reads and XML output take the current ProjectManager value; an assigned value goes
            // only into m_gscVersion.
            get { return ProjectManager.Instance.GSCVersion; }
            set
            {
                OnPropertyChanging("GSCVersion");
                m_gscVersion = value;
                OnPropertyChanged("GSCVersion");
            }
        }

        [XmlAttribute("PGFVersion")]
        public virtual string PGFVersion
        {
            // Reads and XML output take the application setting; an assigned value goes only into
            // m_pgfVersion.
            get { return Properties.Settings.Default.PGFVersion; }
            set
            {
                OnPropertyChanging("PGFVersion");
                m_pgfVersion = value;
                OnPropertyChanged("PGFVersion");
            }
        }

        #endregion

        #region Title

        private string m_title = "";

        [XmlAttribute("title")]
        public string Title
        {
            get { return m_title; }
            set
            {
                OnPropertyChanging("Title");
                m_title = value;
                OnPropertyChanged("Title");

	            // this is a little hacky... but in order to make title updating simple it seems even more hackey to make
	            // a full on event bus for this.
	            UIThread.Execute(() =>
	            {
		            // The lambda reads m_title when it runs on the UI thread, so if the title is
		            // set again before then, the window shows the later value.
		            var mainWindow = Application.Current.MainWindow as MainWindow;
		            mainWindow.GSTitle = m_title;
	            }).Forget();
            }
        }

        #endregion

        #region Tags
        private string m_tags = "";

        [XmlElement(ElementName = "tags")]
        public string Tags
        {
            get { return m_tags; }
            set
            {
                OnPropertyChanging("Tags");
                m_tags = value;
                OnPropertyChanged("Tags");
            }
        }
        #endregion


        #region Misc

        /// <summary>
        /// Backed by m_resolutionIndependence and serialized as an element, not an attribute.
        /// </summary>
        [XmlElement(ElementName = "resolutionIndependence")]
        public short ResolutionIndependence
        {
            get { return m_resolutionIndependence; }
            set
            {
                OnPropertyChanging("ResolutionIndependence");
                m_resolutionIndependence = value;
                OnPropertyChanged("ResolutionIndependence");
            }
        }

        private string m_instructions = "";

        [XmlElement(ElementName = "instructions")]
        public string Instructions
        {
            get { return m_instructions; }
            set
            {
                OnPropertyChanging("Instructions");
                m_instructions = value;
                OnPropertyChanged("Instructions");
            }
        }

        /// <summary>
        /// Holds a short; SetDisplaySize takes its own index and does not read this value.
        /// </summary>
        [XmlElement(ElementName = "resolution")]
        public short Resolution
        {
            get { return m_resolution; }
            set
            {
                OnPropertyChanging("Resolution");
                m_resolution = value;
                OnPropertyChanged("Resolution");
            }
        }

	    private string m_description = "";

		[XmlElement(ElementName = "longDescription")]
	    public string Description
	    {
			get { return m_description; }
			set
			{
				OnPropertyChanging("Description");
				m_description = value;
				OnPropertyChanged("Description");
			}
	    }

        #endregion

        #region Bitmap

        /// <summary>
        /// Uses the project's screenshot file when one exists, else the packaged icon. OnLoad reads
        /// the whole file during EndInit, so the file is not held open afterwards. IgnoreImageCache
        /// makes a replaced screenshot load fresh instead of coming from the cache.
        /// </summary>
        public void InitImage()
        {
            OnPropertyChanging("Bitmap");

            Uri img;

            if (File.Exists(ProjectManager.Instance.FullProjectPath + Globals.GSScreenshotsPath + "primary.png"))
            {
                img = new Uri(ProjectManager.Instance.FullProjectPath + Globals.GSScreenshotsPath + "primary.png");
            }
            else
            {
                img = new Uri("pack://application:,,,/Images/project-icon.png");
            }

            m_bitmapImage = new BitmapImage();
            m_bitmapImage.BeginInit();
            m_bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            m_bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            m_bitmapImage.UriSource = img;
            m_bitmapImage.EndInit();
            // A frozen image can't be changed and can be read from threads other than the one that
            // made it.
            m_bitmapImage.Freeze();

            OnPropertyChanged("Bitmap");
        }

        [XmlIgnore]
        public BitmapSource Bitmap
        {
            // Built on the first read only; call InitImage again to pick up a new screenshot.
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

        #region Prototypes

        /// <summary>
        /// Serialized prototype order and membership; the loaded actors live in m_prototypes.
        /// </summary>
        private UndoableList<Reference> m_prototypeRefs = new UndoableList<Reference>();

        [XmlArray("prototypes")]
        [XmlArrayItem("actor")]
        public UndoableList<Reference> PrototypeReferences
        {
            get { return m_prototypeRefs; }
            // The handler moves from the old list to the new one, so only the current list
            // triggers PrototypeRefs_CollectionChanged; a null value leaves nothing hooked.
            set
            {
                OnPropertyChanging("PrototypeReferences");

                if (m_prototypeRefs != null)
                {
                    m_prototypeRefs.CollectionChanged -= PrototypeRefs_CollectionChanged;
                }

                m_prototypeRefs = value;

                if (m_prototypeRefs != null)
                {
                    m_prototypeRefs.CollectionChanged += PrototypeRefs_CollectionChanged;
                }

                OnPropertyChanged("PrototypeReferences");
            }
        }

	    [XmlElement(ElementName = "plugins")]
	    public AttributeList Plugins
        {
            get { return m_plugins; }
            set
	        {
				OnPropertyChanging("Plugins");
				m_plugins = value;
				OnPropertyChanged("Plugins");
			}
        }

		/// <summary>
		/// Loaded prototype actors, filled through AddPrototype and emptied through
		/// RemovePrototype.
		/// </summary>
		private UndoableList<Actor> m_prototypes = new UndoableList<Actor>();

		// Not serialized
		[XmlIgnore]
        public ReadOnlyCollection<Actor> Prototypes
        {
            // Builds a fresh snapshot on every read. Example: references [B, A, C] with loaded
            // actors [A, B] give [B, A]; C has no actor and is skipped. Loaded actors with no
            // reference never appear.
            get
            {
                var selectList = new List<Actor>();

                foreach (var reference in m_prototypeRefs)
                {
	                var actor = m_prototypes.FirstOrDefault(x => x.Id == reference.Id);
	                if (actor != null)
					{
						selectList.Add(actor);
					}
                }

	            var protoTypeList = new ReadOnlyCollection<Actor>(selectList);
                return protoTypeList;
            }
        }

        #endregion

        #region Tables

        /// <summary>
        /// Null until assigned; AddTable and RemoveTable call into it directly.
        /// </summary>
        [XmlIgnore]
        public UndoableList<TableWrapper> Tables { get; set; }

	    /// <summary>
	    /// Starts with just the localized "All"; PostDeserialize rebuilds it from the actorTags
	    /// attribute.
	    /// </summary>
	    private UndoableObservableCollection<string> m_actorTags = new UndoableObservableCollection<string> { UtilityMethods.ToLocalizedString("All") };

		[XmlIgnore]
        public UndoableObservableCollection<string> ActorTags
        {
            get { return m_actorTags; }
        }

        #endregion

        #region Scenes

        private UndoableList<Reference> m_sceneRefs = new UndoableList<Reference>();

        [XmlArray("scenes")]
        [XmlArrayItem("scene")]
        public UndoableList<Reference> SceneReferences
        {
            get { return m_sceneRefs; }
            // Also notifies InAppPurchaseItemSceneItemsSource, which is derived from this list.
            // Unlike PrototypeReferences, no collection handler is attached here.
            set
            {
                OnPropertyChanging("SceneReferences");

                m_sceneRefs = value;

                OnPropertyChanged("SceneReferences");
                OnPropertyChanged("InAppPurchaseItemSceneItemsSource");
            }
        }

		/// <summary>
		/// Loaded scenes; order here may differ from SceneReferences, and getters follow the
		/// references.
		/// </summary>
		private UndoableList<Scene> m_scenes = new UndoableList<Scene>();

        [XmlIgnore]
        public ReadOnlyCollection<Scene> Scenes
        {
            // Same join as Prototypes: references with no loaded scene are skipped, and the second
            // lookup returns the same scene as the first.
            get
            {
                var selectList = new List<Scene>();

                foreach (var sceneRef in m_sceneRefs)
                {
	                var scene = m_scenes.FirstOrDefault(obj => obj.Id == sceneRef.Id);
	                if (scene != null)
					{
						selectList.Add(m_scenes.First(obj => obj.Id == sceneRef.Id));
					}
                }

                var sceneList = new ReadOnlyCollection<Scene>(selectList);
                return sceneList;
            }
        }

        [XmlIgnore]
        public ReadOnlyCollection<Scene> InAppPurchaseItemSceneItemsSource
        {
            // The same join with the placeholder put in front, so index 0 is never a real scene
            // and the count is one more than the matched scenes.
            get
            {
                var selectList = new List<Scene>();

                foreach (var sceneRef in m_sceneRefs)
                {
                    var scene = m_scenes.FirstOrDefault(obj => obj.Id == sceneRef.Id);
                    if (scene != null)
                    {
                        selectList.Add(m_scenes.First(obj => obj.Id == sceneRef.Id));
                    }
                }

                // The first scene should always be the Don't Change scene
                selectList.Insert(0, InAppPurchaseItemDontChangePlaceholderScene);

                var sceneList = new ReadOnlyCollection<Scene>(selectList);
                return sceneList;
            }
        }

        [XmlIgnore]
        public Scene InAppPurchaseItemDontChangePlaceholderScene
        {
            get { return m_inAppPurchaseItemDontChangePlaceholderScene; }
            private set { m_inAppPurchaseItemDontChangePlaceholderScene = value; }
        }

        #endregion

        #region Attributes

        [XmlElement(ElementName = "attributes")]
        public AttributeList Attributes
        {
            get { return m_attributes; }
            // VerifyAttributes runs after every assignment, so a newly assigned list gets the
            // shared defaults merged in, or becomes the defaults if it is the first.
            set
            {
                OnPropertyChanging("Attributes");

                m_attributes = value;
                VerifyAttributes();

                OnPropertyChanged("Attributes");
            }
        }

        #endregion

        #region Post Deserialization

        /// <summary>
        /// Needs Attributes assigned and holding name and actorTags entries, since those are
        /// indexed directly.
        /// </summary>
        public void PostDeserialize()
        {
            InitImage();

            Attributes.PathParent = this;

            if (m_actorTags == null)
            {
                m_actorTags = new UndoableObservableCollection<string>();
            }

            m_actorTags.Clear();

            // Example: text "Enemy\tPickup" gives ["All", "Enemy", "Pickup"]. Text "Enemy\tAll"
            // already contains "All", so it stays ["Enemy", "All"] with no second copy.
            if (String.IsNullOrEmpty(Attributes["actorTags"].Text))
            {
                m_actorTags.Add(UtilityMethods.ToLocalizedString("All"));
            }
            else
            {
                var tags = new List<string>(Attributes["actorTags"].Text.Split('\t'));

                if (!tags.Contains(UtilityMethods.ToLocalizedString("All")))
                {
                    tags.Insert(0, UtilityMethods.ToLocalizedString("All"));
                }

                foreach (string tag in tags)
                {
                    m_actorTags.Add(tag);
                }
            }

            // Replaces the stored name with its localized form.
            Attributes["name"].Text = UtilityMethods.ToLocalizedString(Attributes["name"].Text);

            // Handlers are attached only after the collection is filled, so the Clear and Add
            // calls above do not write back into the attribute.
            ActorTags.CollectionChanged += ActorTagsOnCollectionChanged;
            Attributes["actorTags"].PropertyChanged += ActorTagsChanged;

            const string kRandomSeedKeyId = "randomSeed";

            // Older projects without a seed get one with value -1; an existing seed is left as it
            // is.
            if (Attributes.AttributeKeys.Contains(kRandomSeedKeyId) == false)
            {
                IntegerAttribute randomSeedAttribute;
                randomSeedAttribute = new IntegerAttribute(kRandomSeedKeyId);
                randomSeedAttribute.Id = kRandomSeedKeyId;
                randomSeedAttribute.Value = -1;
                Attributes.Add(randomSeedAttribute);
            }
        }

        #endregion

		#region Scene Management
		/// <summary>
		/// Appends, so the index given to InsertScene is the current count of loaded scenes.
		/// </summary>
		public void AddScene(Scene scene)
		{
			InsertScene(m_scenes.Count, scene);
		}

		/// <summary>
		/// Does nothing if this instance is already loaded. The same index goes into both m_scenes
		/// and SceneReferences, and a reference that already exists keeps its place. The list edits
		/// skip undo; one method-level entry is logged instead, with RemoveScene as the undo and
		/// this call as the redo.
		/// </summary>
		public void InsertScene(int index, Scene scene)
		{
			if (!m_scenes.Contains(scene))
			{
				using (UndoManager.IgnoreChanges())
				{
					m_scenes.Insert(index, scene);

					OnPropertyChanged("InAppPurchaseItemSceneItemsSource");

					// Check if the scene already exists in the SceneReferences
					bool wasFound = false;
					foreach (var sceneReference in SceneReferences)
					{
						if (sceneReference.Id == scene.Id)
						{
							wasFound = true;
							break;
						}
					}

					if (!wasFound)
					{
						// If it didn't exist, add it to SceneReferences
						SceneReferences.Insert(index, new Reference(scene.Id));

						OnPropertyChanged("InAppPurchaseItemSceneItemsSource");
					}

					OnPropertyChanged("Scenes");
				}

				// Logged outside the IgnoreChanges block so this entry is the one the UndoManager
				// records.
				UndoManager.LogMethodChange(this, "RemoveScene", new object[] { scene }, "InsertScene", new object[] { index, scene });
			}
		}

		/// <summary>
		/// Does nothing for a scene that is not loaded. The index is taken before removal so that
		/// undo puts the scene back at the same position.
		/// </summary>
		public void RemoveScene(Scene scene)
		{
			int index = m_scenes.IndexOf(scene);
			if (index >= 0)
			{
				using (UndoManager.IgnoreChanges())
				{
					m_scenes.Remove(scene);

					OnPropertyChanged("InAppPurchaseItemSceneItemsSource");

					foreach (var sceneReference in SceneReferences)
					{
						if (sceneReference.Id == scene.Id)
						{
							// The loop is left right after removal so it does not go on over a
							// list that has just changed.
							SceneReferences.Remove(sceneReference);

							OnPropertyChanged("InAppPurchaseItemSceneItemsSource");

							// Do not add entry to the undo stack here, because InsertScene has already done that

							break;
						}
					}

					OnPropertyChanged("Scenes");
				}

				// Add entry to the undo stack here because InsertScene has not been called
				UndoManager.LogMethodChange(this, "InsertScene", new object[] { index, scene }, "RemoveScene", new object[] { scene });
			}
		}

		/// <summary>
		/// Searches loaded scenes only, so the placeholder and reference-only Ids return null.
		/// </summary>
		public Scene FindScene(string id)
		{
			foreach (Scene scene in m_scenes)
			{
				if (scene.Id == id)
					return scene;
			}
			return null;

		}

		#endregion

		#region Prototype Management

		/// <summary>
		/// Static, and reads ProjectManager.Instance.Game rather than a given instance. Each name
		/// of the exact form base plus space plus number proposes that number plus one, unless a
		/// prototype already has that name. The sorted list picks the smallest proposal. Example:
		/// "Actor 1", "Actor 2" and "Actor 5" propose 2 (already used), 3 and 6, so "Actor 3" is
		/// returned.
		/// </summary>
		public static string NextActorPrototypeName
		{
			get
			{

				string nextActorName = String.Empty;

				// Get the name for a new actor
				var existingActorNameNumberDict = new SortedList<int, string>();
				string baseActorName = UtilityMethods.ToLocalizedString("Actor");
				foreach (Actor prototype in ProjectManager.Instance.Game.Prototypes)
				{
					Match actorNameMatch = new Regex(string.Format("^{0} (\\d+)$", baseActorName)).Match(prototype.Name.Text);
					if (actorNameMatch.Success)
					{
						// The whole matched name; the next regex takes its first run of digits.
						string actorName = actorNameMatch.Value;
						Match actorNumberMatch = Regex.Match(actorName, "(\\d+)");
						if (actorNumberMatch.Success)
						{
							// A digit run too long for an int makes Convert.ToInt32 throw
							// OverflowException.
							int actorNumber = Convert.ToInt32(actorNumberMatch.Value);
							actorNumber++;
							string tempActorName = string.Format("{0} {1}", baseActorName, actorNumber.ToString(System.Globalization.CultureInfo.InvariantCulture));

							bool isTempActorNameAlreadyUsed = (from tempPrototype in ProjectManager.Instance.Game.Prototypes select tempPrototype.Name.Text).Any(tempActorName1 => tempActorName1 == tempActorName);

							if (!isTempActorNameAlreadyUsed && !existingActorNameNumberDict.ContainsKey(actorNumber))
							{
								existingActorNameNumberDict.Add(actorNumber, tempActorName);
							}
						}
					}
				}
				// With no prototypes, or no usable proposal, the result is "Actor 1" in the
				// localized form, even if higher numbers exist.
				if (ProjectManager.Instance.Game.Prototypes.Count == 0 || existingActorNameNumberDict.Count == 0)
				{
					// reset to Actor 1
					nextActorName = String.Format("{0} 1", baseActorName);
				}
				else
				{
					nextActorName = existingActorNameNumberDict.First().Value;
				}
				if (string.IsNullOrEmpty(nextActorName))
				{
					//this is a fallback incase for some reason the default name is blank... SHOULD NEVER HAPPEN
					nextActorName = UtilityMethods.ToLocalizedString("Actor");
				}
				return nextActorName;
			}
		}

		public Actor CreateNewPrototype()
		{
			// Checks the global project game, not this instance.
			if (ProjectManager.Instance.Game == null)
				return null;

			Actor actor;
			using (UndoManager.IgnoreChanges())
			{
				// Built from the packaged prototype with a fresh key under IgnoreChanges, so only
				// AddPrototype's transaction is recorded.
				actor = Serializer.ReadXmlResource<Actor>("Data/ActorPrototype.xml");
				actor.Id = KeyGenerator.GenerateRandomObjectKey();

				actor.PostDeserialize();

				// The name is chosen before the actor is added, so the new actor is not counted
				// against itself.
				actor.Name.Text = NextActorPrototypeName;
			}

			this.AddPrototype(actor);

			return actor;
		}

		/// <summary>
		/// Both list edits share one transaction, so a single undo reverses them together.
		/// m_prototypes.Add has no duplicate check, while a reference is added only if none has
		/// this Id. Adding a reference fires PrototypeRefs_CollectionChanged.
		/// </summary>
		public void AddPrototype(Actor actor)
		{
			using (UndoManager.BeginTransaction())
			{
				m_prototypes.Add(actor);

				bool wasFound = false;
				foreach (var prototypeReference in PrototypeReferences)
				{
					if (prototypeReference.Id == actor.Id)
					{
						wasFound = true;
						break;
					}
				}

				if (!wasFound)
				{
					PrototypeReferences.Add(new Reference(actor.Id));
				}

				OnPropertyChanged("Prototypes");
			}
		}

		/// <summary>
		/// Finds the reference first, then in one transaction removes every instance whose
		/// Prototype equals this Id from every layer of every loaded scene. It then removes those
		/// instances' frames from the open scene editor, and finally the reference and the actor.
		/// </summary>
		public void RemovePrototype(Actor actor)
		{
			if (actor != null)
			{
				Reference prototypeReference = null;
				foreach (var tempPrototypeReference in PrototypeReferences)
				{
					if (tempPrototypeReference.Id == actor.Id)
					{
						prototypeReference = tempPrototypeReference;
						break;
					}
				}

				using (UndoManager.BeginTransaction())
				{
					var sceneEditor = MainPage.Instance.SceneEditorView;

					var actorsToRemove = new List<Actor>();
					var actorFrames = new List<VectorFrame>(); // A list of instances that should be removed from the canvas

					// Remove the prototype's instances from all scenes' actors
					foreach (Scene scene in m_scenes)
					{
						foreach (Layer layer in scene.Layers)
						{
							// Matches are collected and removed after the loop, because removing
							// while enumerating layer.Actors would change the list being walked.
							foreach (Actor tempActor in layer.Actors)
							{
								if (tempActor.Prototype == actor.Id)
								{
									actorsToRemove.Add(tempActor);
									actorFrames.Add(tempActor.SceneEditorRepresentation);
								}
							}

							foreach (var tempActor in actorsToRemove)
							{
								layer.RemoveActor(tempActor, true);
							}

							// Cleared for each layer so the next layer starts empty.
							actorsToRemove.Clear();
						}
					}

					var actorFramesToRemove = new List<VectorFrame>(); // A list of instances that should be removed from the canvas

					// Remove the prototype's instances from all layers in the scene editor
					if (sceneEditor != null)
					{
						// Frames are matched by reference to the instances collected above, so
						// frames of other actors are left alone.
						foreach (LayerEditor layerEditor in sceneEditor.SceneCanvas.Children)
						{
							foreach (VectorFrame actorDesignerFrame in layerEditor.LayerEditorCanvas.Children)
							{
								foreach (var actorFrame in actorFrames)
								{
									if (actorDesignerFrame == actorFrame)
									{
										actorFramesToRemove.Add(actorDesignerFrame);
									}
								}
							}

							foreach (VectorFrame actorFrame in actorFramesToRemove)
							{
								layerEditor.LayerEditorCanvas.Children.Remove(actorFrame);
							}
						}
					}

					// Removing the reference fires PrototypeRefs_CollectionChanged, which clears
					// the selected or current prototype if it was this one.
					PrototypeReferences.Remove(prototypeReference);
					m_prototypes.Remove(actor);
				}
			}

			// Raised even when actor is null and nothing was removed.
			OnPropertyChanged("Prototypes");
		}

		/// <summary>
		/// A null or empty id returns null without searching; only loaded prototypes are searched.
		/// </summary>
		public Actor FindPrototype(string id)
		{
			if (!String.IsNullOrEmpty(id))
			{
				foreach (var prototype in m_prototypes)
				{
					if (prototype.Id == id)
						return prototype;
				}
			}

			return null;
		}

		#endregion

		#region Table Management

		/// <summary>
		/// A table's Id is the Id of its TableAttribute. With no attribute given, a new one named
		/// after the table is created and added. Tables must already be assigned, and none of this
		/// is undoable; outside a load it marks the project changed.
		/// </summary>
		public void AddTable(TableWrapper table, TableAttribute tableAttribute = null)
        {
            // Set before IgnoreChanges, so the project counts as changed even though no undo entry
            // is made.
            UndoManager.IsDirty = true;
            using (UndoManager.IgnoreChanges())
            {
                if (tableAttribute == null)
                {
                    var attribute = new TableAttribute(table.Name);
                    table.Id = attribute.Id;
                    Attributes.Add(attribute);
                }
                else
                {
                    table.Id = tableAttribute.Id;
                }

                Tables.Add(table);
            }
        }

        public void RemoveTable(TableWrapper table)
        {
            UndoManager.IsDirty = true;
            using (UndoManager.IgnoreChanges())
            {
                // Removes the attribute whose Id AddTable copied into table.Id, keeping the
                // attribute and table lists paired.
                m_attributes.RemoveAttribute(table.Id);
                Tables.Remove(table);
            }
        }

        #endregion

        #region Purchase Table Management

        /// <summary>
        /// Leaves everything unchanged when IsTableNameValid rejects the name. Otherwise it builds
        /// a fixed-width, user-facing, permanent purchase table with five columns: Id, Consumable
        /// as a bool, and Name, Price and State as strings. AddTable then gives it a new
        /// TableAttribute named after the table.
        /// </summary>
        public void CreatePurchaseTable()
        {
            using (UndoManager.IgnoreChanges())
            {
                if (TableWrapper.IsTableNameValid("PurchaseTable") == false)
                {
                    return;
                }

                TableWrapper purchaseTableWrapper = new TableWrapper("PurchaseTable", TableType.TTYPE_DEFAULT, TableSkew.TSKEW_GENERAL);

                // Built as a default table, then switched to the purchase type.
                purchaseTableWrapper.TableType = TableType.TTYPE_PURCHASE;
                purchaseTableWrapper.ChangeFlag(TableFlags.TABLE_FIXED_WIDTH, true);
                purchaseTableWrapper.ChangeFlag(TableFlags.TABLE_USER_FACING, true);
                purchaseTableWrapper.ChangeFlag(TableFlags.TABLE_PERMANENT, true);

                purchaseTableWrapper.SetNumberOfColumns(5);
                purchaseTableWrapper.SetColumnTitle(0, "Id");
                purchaseTableWrapper.SetColumnTitle(1, "Consumable");
                purchaseTableWrapper.SetColumnTitle(2, "Name");
                purchaseTableWrapper.SetColumnTitle(3, "Price");
                purchaseTableWrapper.SetColumnTitle(4, "State");
                purchaseTableWrapper.SetColumnType(0, ColumnType.CTYPE_STRING);
                purchaseTableWrapper.SetColumnType(1, ColumnType.CTYPE_BOOL);
                purchaseTableWrapper.SetColumnType(2, ColumnType.CTYPE_STRING);
                purchaseTableWrapper.SetColumnType(3, ColumnType.CTYPE_STRING);
                purchaseTableWrapper.SetColumnType(4, ColumnType.CTYPE_STRING);

                AddTable(purchaseTableWrapper);
            }
        }

        #endregion

        #region Network Table Management

        public void CreateNetworkTables()
        {
        }

        public void DeleteNetworkTables()
        {
        }

        #endregion

        #region Toolbar Bitmaps

        /// <summary>
        /// Casts the index to the resolution enum and falls back to the iPhone landscape entry when
        /// no entry matches. If that lookup fails too, the pair stays default and width and height
        /// become 0. Key is the width and Value is the height.
        /// </summary>
        public void SetDisplaySize(int resolutionIndex)
        {
            KeyValuePair<int,int> resolution;

            if(!ProjectManager.Instance.ResolutionTable.TryGetValue((Globals.GSDeviceResolution)resolutionIndex, out resolution))
            {
                ProjectManager.Instance.ResolutionTable.TryGetValue(Globals.GSDeviceResolution.GSResolutionIPhoneLandscape, out resolution);
            }

            // Only a SizeAttribute is updated; any other type, or no attribute at all, leaves the
            // size unchanged.
            SizeAttribute displaySizeAttribute = Attributes["displaySize"] as SizeAttribute;
            if (displaySizeAttribute != null)
            {
                displaySizeAttribute.Width.Value = resolution.Key;
                displaySizeAttribute.Height.Value = resolution.Value;
            }
        }

	    /// <summary>
	    /// Returns (0, 0) when there is no displaySize SizeAttribute.
	    /// </summary>
	    public Point GetDisplaySize()
	    {
		    var displaySize = new Point();


		    SizeAttribute displaySizeAttribute = Attributes["displaySize"] as SizeAttribute;
		    if (displaySizeAttribute != null)
		    {
			    displaySize.X = displaySizeAttribute.Width.Value;
			    displaySize.Y = displaySizeAttribute.Height.Value;
		    }
		    return displaySize;
	    }

		#endregion

		#region Traversal

        [XmlIgnore]
        public IPathNode PathParent { get; set; }

        /// <summary>
        /// Path segment for this node.
        /// </summary>
        public string GetPathFromNode()
        {
            return "game";
        }

        /// <summary>
        /// Example: path ["game", "attributes", "x"] at depth 1 goes to Attributes at depth 2, and
        /// "devices" goes to the project's devices. Any other segment resolves to this object.
        /// depth must be a valid index into path.
        /// </summary>
        public IPathNode GetNodeFromPath(string[] path, int depth)
        {
            if (path[depth] == "attributes")
            {
                return this.Attributes.GetNodeFromPath(path, depth + 1);
            }
            else if (path[depth] == "devices")
            {
                return ProjectManager.Instance.Devices.GetNodeFromPath(path, depth + 1);
            }

            return this;
        }

        #endregion

		#region GUI Pathing

        /// <summary>
        /// GUI path segment for this node, the same text as the data path.
        /// </summary>
        public string GetGUIPathFromNode()
        {
            return "game";
        }

        #endregion

	    #region IAttributeGridChild Graph

		[XmlIgnore]
		public AttributeGrid ParentGrid { get; set; }

		#endregion

		#region Callback methods

		/// <summary>
		/// Runs for any change to the prototype reference list. The work is posted to the UI thread
		/// and not awaited, so the checks use the references as they are when it runs. A selected
		/// or current prototype whose Id is no longer referenced is cleared.
		/// </summary>
		private void PrototypeRefs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
	    {
		    UIThread.Execute(
			    () =>
			    {
				    OnPropertyChanged("Prototypes");

				    // Make sure SelectedPrototype was not deleted
				    if (MainPage.Instance.SelectedPrototype != null)
				    {

					    bool wasFound = false;
					    string id = MainPage.Instance.SelectedPrototype.Id;
					    foreach (var prototypeReference in PrototypeReferences)
					    {
						    if (prototypeReference.Id == id)
						    {
							    wasFound = true;
							    break;
						    }
					    }

					    if (!wasFound)
					    {
						    MainPage.Instance.SelectedPrototype = null;
					    }
				    }

				    // Make sure CurrentPrototype was not deleted
				    if (MainPage.Instance.CurrentPrototype != null)
				    {
					    bool wasFound = false;
					    string id = MainPage.Instance.CurrentPrototype.Id;
					    foreach (var prototypeReference in PrototypeReferences)
					    {
						    if (prototypeReference.Id == id)
						    {
							    wasFound = true;
							    break;
						    }
					    }

					    if (!wasFound)
					    {
						    MainPage.Instance.CurrentPrototype = null;
					    }
				    }
			    }).Forget();
	    }

		/// <summary>
		/// Writes the tags, joined with tabs, into the attribute without an undo entry. Example:
		/// ["All", "Enemy"] gives "All\tEnemy". TrimEnd drops all trailing tabs, so trailing empty
		/// tags vanish: ["All", ""] gives "All". The equality check stops the two tag handlers from
		/// triggering each other forever.
		/// </summary>
		private void ActorTagsOnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			var tags = sender as System.Collections.ObjectModel.ObservableCollection<string>;
			if (tags == null)
			{
				return;
			}

			var tagsString = tags.Aggregate(String.Empty, (current, s) => current + s + "\t").TrimEnd(System.Convert.ToChar("\t"));
			var attrString = Attributes["actorTags"].Text;

			if (tagsString == attrString)
				return;

			using (UndoManager.IgnoreChanges())
			{
				Attributes["actorTags"].Text = tagsString;
			}
		}

		/// <summary>
		/// Runs for any property change on the actorTags attribute, then rebuilds the collection
		/// only when the joined tags differ from the text.
		/// </summary>
		private void ActorTagsChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			var attr = sender as Attribute;
			if (attr == null)
			{
				return;
			}

			Attribute actorTags = Attributes["actorTags"];
			var actorTagsText = actorTags.Text;
			var tagsString = m_actorTags.Aggregate(String.Empty, (current, s) => current + s + "\t").TrimEnd(System.Convert.ToChar("\t"));
			if (tagsString == actorTagsText)
				return;

			// Clear and each Add fire ActorTagsOnCollectionChanged, which rewrites the attribute
			// text step by step. The original text was copied into actorTagsText beforehand, so
			// the rebuild still uses it.
			m_actorTags.Clear();

			var tags = new List<string>(actorTagsText.Split('\t'));
			foreach (string tag in tags)
			{
				m_actorTags.Add(tag);
			}

			// Example: text "Enemy" becomes ["All", "Enemy"], and the insert's write-back leaves
			// the attribute text as "All\tEnemy".
			if (!m_actorTags.Contains(UtilityMethods.ToLocalizedString("All")))
			{
				m_actorTags.Insert(0, UtilityMethods.ToLocalizedString("All"));
			}

			OnPropertyChanged("ActorTags");
		}
        #endregion
    }
}
