/*
 * Lets the user browse game, device, scene, layer, actor and function attributes as a row of
 * columns, and pick one by double click or by dragging it out. AttributePath holds the columns
 * left to right; each AttributesContainer holds the entries of one column, and each entry wraps a
 * source object and knows how to produce its children. ListBox_SelectionChanged drives navigation:
 * it drops every column right of the chosen entry and appends a new column of that entry's
 * children. Initialize resets to a single root column whenever the DataContext changes or a bound
 * actor's Unlocked property changes. Leaves are reported through the bubbling AttributeClicked and
 * FunctionClicked routed events or through DragDrop. SelectedActor and SelectedActorIndex are
 * shared between selection, click reporting and dragging to address another actor's attributes
 * through its layer.
 */
namespace DrataZo.Xaml
{

    using DrataZo.GameObjects;
    using DrataZo.GameObjects.Attributes;
    using DrataZo.GameObjects.Behaviors;
    using DrataZo.Undo;
    using DrataZo.Utility;
    using DrataZo.Xaml.ExpressionEditor;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Attribute = DrataZo.GameObjects.Attributes.Attribute;

    /// <summary>
    /// Interaction logic for AttributesSelectionView.xaml
    /// </summary>
    public partial class AttributesSelectionView : UserControl, INotifyPropertyChanged, IDragSource
    {
        /// <summary>
        /// Fixed height reduced by the system horizontal scroll bar height, so a bar height of 17
        /// gives 168.
        /// </summary>
        public double DesiredHeight
        {
            get
            {
                return 185.0 - SystemParameters.HorizontalScrollBarHeight;
            }
        }

        /// <summary>
        /// Set only when an actor is picked from an actor list column. Cleared by Initialize and by
        /// a selection in a column left of it. Raises no change notification.
        /// </summary>
        public DrataZo.GameObjects.Actor SelectedActor
        {
            get
            {
                return this.m_selectedActor;
            }
            set
            {
                this.m_selectedActor = value;
            }
        }

        private DrataZo.GameObjects.Actor m_selectedActor;

        /// <summary>
        /// Column index of SelectedActor, or -1 when no actor is picked; ListBox_SelectionChanged
        /// compares it with the index of each new selection.
        /// </summary>
        public int SelectedActorIndex
        {
            get
            {
                return this.m_selectedActorIndex;
            }
            set
            {
                this.m_selectedActorIndex = value;
            }
        }

        private int m_selectedActorIndex;

        /// <summary>
        /// Read only by Initialize, so a change shows once the root column is rebuilt. When true,
        /// the root column has no Functions entry.
        /// </summary>
        public bool IsAttributeBrowserMode
        {
            get
            {
                return this.m_isAttributeBrowserMode;
            }
            set
            {
                this.m_isAttributeBrowserMode = value;
            }
        }

        private bool m_isAttributeBrowserMode;

        /// <summary>
        /// The columns, kept so that the column at position i holds entries whose Index is i;
        /// ListBox_SelectionChanged relies on this when it trims and appends. The setter notifies
        /// bindings only when the whole collection is replaced; adds and removes are reported by
        /// the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<AttributesContainer> AttributePath
        {
            get
            {
                return this.attributePath;
            }

            set
            {
                this.attributePath = value;
                this.NotifyPropertyChanged("AttributePath");
            }
        }

        private ObservableCollection<AttributesContainer> attributePath;

        /// <summary>
        /// The list box and arguments of the last selection change, kept so IDragSource_MouseDown
        /// can replay that selection when an already selected entry is pressed again.
        /// </summary>
        private SelectionChangedEventArgs m_e;
        private object m_sender;
        /// <summary>
        /// Data context of the element last pressed; BeginDrag reads it to decide what to drag.
        /// </summary>
        private object m_dragDataContext;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when at least one handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public DrataZo.GameObjects.Actor CurrentActor { set; get; }





        #region attributeClicked

        //attributeClicked
        public delegate void AttributeClickedEventHandler(object sender, AttributeClickedEventArgs e);

        /// <summary>
        /// Handlers are stored through the routed event system, so they also receive
        /// AttributeClickedEvent when raised here and bubbled.
        /// </summary>
        public event AttributeClickedEventHandler AttributeClicked
        {
            add { this.AddHandler(AttributeClickedEvent, value); }
            remove { this.RemoveHandler(AttributeClickedEvent, value); }
        }


        /// <summary>
        /// Wraps the path context in event arguments and raises AttributeClickedEvent from this
        /// control, from where it bubbles to ancestors.
        /// </summary>
        private void RaiseAttributeClickedEvent(IPathContext pathContext)
        {
            AttributeClickedEventArgs args = new AttributeClickedEventArgs(pathContext, AttributesSelectionView.AttributeClickedEvent);
            this.RaiseEvent(args);
        }

        public delegate void FunctionClickedEventHandler(object sender, FunctionClickedEventArgs e);

        public event FunctionClickedEventHandler FunctionClicked
        {
            add { this.AddHandler(AttributesSelectionView.FunctionClickedEvent, value); }
            remove { this.RemoveHandler(AttributesSelectionView.FunctionClickedEvent, value); }
        }


        /// <summary>
        /// Raised instead of AttributeClicked when the double clicked leaf is a function rather
        /// than an attribute.
        /// </summary>
        private void RaiseFunctionClickedEvent(FunctionInfoAttribute function)
        {
            FunctionClickedEventArgs args = new FunctionClickedEventArgs(function, AttributesSelectionView.FunctionClickedEvent);
            this.RaiseEvent(args);
        }


        #endregion //attributeClicked


        #region constructors

        /// <summary>
        /// How far the pointer must move from the press point, measured as a straight line
        /// distance, before IDragSource_MouseMove starts a drag.
        /// </summary>
        private double m_threshold = 10.0;

        /// <summary>
        /// The collection starts empty; the root column is only added by Initialize when the
        /// DataContext changes.
        /// </summary>
        public AttributesSelectionView()
        {
            this.InitializeComponent();


            this.AttributePath = new ObservableCollection<AttributesContainer>();
        }

        /// <summary>
        /// Runs inside UndoManager.IgnoreChanges so building the root column records no undo step.
        /// The root column has index 0 and holds the browser root entry, plus the Functions entry
        /// outside browser mode.
        /// </summary>
        private void Initialize()
        {
            using (var ignored = UndoManager.IgnoreChanges())
            {
                this.AttributePath.Clear();
                this.SelectedActorIndex = -1;
                this.SelectedActor = null;
                AttributesContainer attributesContainer = new AttributesContainer(0);

                attributesContainer.AddSingleAttribute("Attributes");

                if (!this.m_isAttributeBrowserMode)
                {
                    attributesContainer.AddSingleAttribute("Functions");
                }

                this.AttributePath.Add(attributesContainer);
            }
        }

        /// <summary>
        /// Subscribes to the new actor and unsubscribes from the old one only when the actor has a
        /// prototype interface, so Unlocked changes rebuild the view for those actors alone. Every
        /// change, to any value, resets the columns.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is Actor && (e.NewValue as Actor).PrototypeInterface != null)
            {
                (e.NewValue as Actor).PropertyChanged += AttributesSelectionView_PropertyChanged;
            }
            if (e.OldValue is Actor && (e.OldValue as Actor).PrototypeInterface != null)
            {
                (e.OldValue as Actor).PropertyChanged -= AttributesSelectionView_PropertyChanged;
            }

            this.Initialize();
        }

        /// <summary>
        /// Unlocked decides whether the root column offers Scene and whether layer columns list
        /// actors, so a change rebuilds everything from the root.
        /// </summary>
        private void AttributesSelectionView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Unlocked")
            {
                Initialize();
            }

        }

        #endregion constructors

        /// <summary>
        /// Each selection trims the columns right of the selected entry, then either appends a
        /// column of its children or, for the browser root, appends the top level column. Leaves
        /// change nothing here; they are reported by double click or dragging.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {


            // Stored before any check so that IDragSource_MouseDown can replay this exact
            // selection later.
            m_sender = sender;
            m_e = e;
            
            // Only the first added item is used; a change that only removes items does nothing.
            if (e.AddedItems.Count > 0)
            {
                var selectedItem = e.AddedItems[0] as SingleAttributeContainerBase;

                if (selectedItem != null)
                {
                    //this is to handle removing when scene is deselected
                    if (this.SelectedActorIndex > selectedItem.Index)
                    {
                        this.SelectedActorIndex = -1;
                        this.SelectedActor = null;
                    }

                    //remove all previous containers starting from 1 after itself
                    while (this.AttributePath.Count - 1 > selectedItem.Index)
                    {
                        this.AttributePath.RemoveAt(selectedItem.Index + 1);
                    }

                    // A null list marks a leaf. Layer list and actor list entries return a shared
                    // empty list, so they count as branches even though their column is built from
                    // their Source below.
                    AttributeList childAttributeList = selectedItem.GetChildAttributeList();

                    if (childAttributeList != null)
                    {
                        // The new column's index matches the position it takes after the trimming
                        // above.
                        AttributesContainer attributesContainer = new AttributesContainer(selectedItem.Index + 1);

                        // Actor entries get their merged attributes followed by Graphics, Motion
                        // and Physics entries from the overload that takes the actor.
                        if (selectedItem is SingleActorAttributeContainer)
                        {
                            //Hack to handle actor/activator sub actor label missing problem
                            if (selectedItem.Parent is SingleActorListAttributeContainer)
                            {
                                this.SelectedActor = selectedItem.Source as Actor;
                                this.SelectedActorIndex = selectedItem.Index;
                            }

                            attributesContainer.AddAttributeList(childAttributeList, selectedItem, (selectedItem as SingleActorAttributeContainer).Source as Actor);
                        }
                        else if (selectedItem is AttributesSelectionView.SingleSceneAttributeContainer)
                        {
                            // The layers entry comes first and is skipped by AddSingleAttribute
                            // when the current scene has no layers; scene attributes follow.
                            attributesContainer.AddSingleAttribute("layers");
                            attributesContainer.AddAttributeList(childAttributeList, selectedItem);
                        }
                        else if (selectedItem is AttributesSelectionView.SingleLayerAttributeContainer)
                        {
                            //show actors for runtime
                            if (MainPage.Instance.CurrentActor != null && MainPage.Instance.CurrentActor.Unlocked)
                            {
                                UndoableList<Actor> actors=new UndoableList<Actor>();
                                var actors2=((selectedItem as SingleLayerAttributeContainer).Source as Layer).Actors;
                                foreach(var act in actors2)
                                {
                                    actors.Add(act);
                                }

                                if (actors!=null && actors.Count > 0)
                                {
                                    attributesContainer.AttributePathPath.Add(new SingleActorListAttributeContainer(selectedItem.Index + 1, actors, selectedItem));
                                }
                            }

                            attributesContainer.AddAttributeList(childAttributeList, selectedItem);
                        }
                        else if (selectedItem is SingleLayerListAttributeContainer)
                        {
                            // One layer entry per layer, all stamped with the new column's index;
                            // the shared empty list from GetChildAttributeList is not used.
                            var layerContainer = selectedItem as SingleLayerListAttributeContainer;
                            UndoableList<Layer> layers = layerContainer.Source as UndoableList<Layer>;

                            foreach (var layer in layers)
                            {
                                attributesContainer.AddSingleAttribute(layer);
                            }
                        }
                        else if (selectedItem is SingleActorListAttributeContainer)
                        {
                            // Each actor entry gets the list entry as parent, which is what makes
                            // its later selection record SelectedActor.
                            var actorsContainer = selectedItem as SingleActorListAttributeContainer;
                            UndoableList<Actor> actors = actorsContainer.Source as UndoableList<Actor>;

                            foreach (var act in actors)
                            {
                                attributesContainer.AttributePathPath.Add(new SingleActorAttributeContainer(selectedItem.Index + 1, act, selectedItem));
                            }
                        }
                        else
                        {
                            // Plain attribute entries with nested lists and aspect entries land
                            // here, with one entry per attribute of the child list.
                            attributesContainer.AddAttributeList(childAttributeList, selectedItem);
                        }

                        // Appended after the trimming, so the new column is always the rightmost.
                        this.AttributePath.Add(attributesContainer);

                        //auto scroll to rightmost panel
                        this.BehaviorContainerList.ScrollIntoView(this.AttributePath[this.AttributePath.Count - 1]);
                    }
                    else //if no child attribute list then this is a leaf attribute
                    {

                        // The browser root returns no child list because its entries depend on
                        // this view's DataContext, so its column is built here. Other leaves reach
                        // no branch and change nothing.
                        if (selectedItem is AttributesSelectionView.SingleAttributesBrowserRootContainer)
                        {
                            AttributesContainer attributesContainer = new AttributesContainer(selectedItem.Index + 1);

                            attributesContainer.AddSingleAttribute("Game");
                            attributesContainer.AddSingleAttribute("Devices");

                            // Scene is offered for a Scene context, or for an actor context whose
                            // actor has a prototype interface and is unlocked.
                            if (this.DataContext is Scene || (this.DataContext is Actor && (this.DataContext as Actor).PrototypeInterface!=null && (this.DataContext as Actor).Unlocked))
                            {
                                attributesContainer.AddSingleAttribute("Scene");
                            }
                           
                            attributesContainer.AddSingleAttribute("Events");

                           


                            // The DataContext actor becomes the last root level entry, whose
                            // attributes use self paths.
                            if(this.DataContext is Actor)
                            {
                                attributesContainer.AddSingleAttribute(this.DataContext as Actor );
                                

                            }

                            this.AttributePath.Add(attributesContainer);

                            //auto scroll to rightmost panel
                            this.BehaviorContainerList.ScrollIntoView(this.AttributePath[this.AttributePath.Count - 1]);
                        }
                    }
                }

            }
        }

        

        /// <summary>
        /// Raises the function clicked event for a function, otherwise the attribute clicked event
        /// with the path of the attribute. Attributes of a selected actor other than the current one
        /// are addressed through its layer and actor ids in the scene.
        /// </summary>
        /// <param name="attributeContainer">The container holding the attribute.</param>
        private void SetSelectedAttributeContent(SingleAttributeContainerBase attributeContainer)
        {
            // Function entries only raise FunctionClicked; no path is built for them.
            if (attributeContainer.Source is FunctionInfoAttribute)
            {
                
                RaiseFunctionClickedEvent(attributeContainer.Source as FunctionInfoAttribute);
                

                return;
            }

            string path = string.Empty;

            // A picked actor other than the current one is addressed from the scene. If the layer
            // id is 2, the actor id is 5 and the node path is self.attributes.speed, removing self
            // gives scene.layers.2.actors.5.attributes.speed.
            if (this.SelectedActor != null && this.SelectedActor != MainPage.Instance.CurrentActor)
            {
                path =
                        "scene.layers."
                        + (this.SelectedActor.PathParent as Layer).Id
                        + ".actors."
                        + this.SelectedActor.Id
                        + (attributeContainer.Source as Attribute).GetPathFromNode().Replace("self","")
                        ;
            }

            // A non-empty path means the actor branch above applied.
            if (path != string.Empty)
            {
                this.RaiseAttributeClickedEvent(PathTree.GetPathContext(path));
                return;
            }
            else
            {
                // Otherwise the attribute's own node path is used. Sources that are not
                // attributes, such as Game or Scene objects, raise no event.
                Attribute attribute = attributeContainer.Source as Attribute;
                if (attribute != null)
                {
                    this.RaiseAttributeClickedEvent(PathTree.GetPathContext(attribute.GetPathFromNode()));
                    return;
                }

            }
        }

        

        /// <summary>
        /// One entry of a column. Source is the wrapped object, Index the column it belongs to,
        /// Parent the entry whose selection produced that column (null for entries added by name or
        /// by object), and Background the brush used when shown. Subclasses decide the children and
        /// their path prefix.
        /// </summary>
        public abstract class SingleAttributeContainerBase
        {
            public SingleAttributeContainerBase Parent { get; set; }

            public object Source { get; set; }

            public int Index { get; private set; }

            public System.Windows.Media.SolidColorBrush Background { get; set; }

            /// <summary>
            /// For attribute sources the name is read live from the attribute, falling back to its
            /// Id when Name is null; other sources show the name given to the constructor. Both are
            /// passed through localization.
            /// </summary>
            public string Name
            {
                get
                {
                    if (this.Source is DrataZo.GameObjects.Attributes.Attribute)
                    {
                        if ((this.Source as DrataZo.GameObjects.Attributes.Attribute).Name == null)
                        {
                            return UtilityMethods.ToLocalizedString((this.Source as DrataZo.GameObjects.Attributes.Attribute).Id);
                        }
                        else
                        {
                            return UtilityMethods.ToLocalizedString((this.Source as DrataZo.GameObjects.Attributes.Attribute).Name);
                        }
                    }
                    else
                    {
                        return UtilityMethods.ToLocalizedString(this.name);
                    }
                }
                private set
                {
                    this.name = value;
                }
            }
            private string name;

            /// <summary>
            /// Decides branch status from the Source type alone, separately from
            /// GetChildAttributeList. For example, the browser root reports true yet returns no
            /// child list, and an attribute list with a count of 1 reports false.
            /// </summary>
            public bool IsBranch
            {
                get
                {
                    if (this.Source is AttributeList)
                    {
                        // Lists without attributes should still contain the default
                        // auto generated attribute. Thus if the list only has one item
                        // it most likely does not have any attributes beyond the defaulted one.
                        return (this.Source as AttributeList).Count > 1;
                    }
                    else if (this.Source is Actor)
                    {
                        // Lists without attributes should still contain the default 
                        // auto generated attribute. Thus if the list only has one item
                        // it most likely does not have any attributes beyond the defaulted one.
                        return (this.Source as Actor).Attributes.Count > 1;
                    }
                    else if (this.Source is Game ||
                             this.Source is Devices ||
                             this.Source is Scene ||
                             this.Source is Layer ||
                             this.Source is UndoableList<Actor>||
                             this.Source is UndoableList<Layer>)
                    {
                        // Game and Scene are always lists and not leafs
                        return true;
                    }
                    else if (this.Source is List<FunctionInfoAttribute>)
                    {
                        return true;
                    }
                    else if (this.Source is SingleAttributesBrowserRootContainer)
                    {
                        return true;
                    }



                    // Any other source, including plain attributes and aspect objects, reports
                    // false.
                    return false;
                }
            }

            /// <summary>
            /// Used for wrapped attributes; the name field stays unset because Name then reads from
            /// the attribute.
            /// </summary>
            public SingleAttributeContainerBase(int incIndex, GameObjects.Attributes.Attribute incAttr, SingleAttributeContainerBase parent = null)
            {
                this.Index = incIndex;
                this.Source = incAttr;
                this.Parent = parent;
                this.Background = System.Windows.Media.Brushes.White;
            }

            /// <summary>
            /// Used by containers that set Source themselves after this constructor; until then
            /// Source is null.
            /// </summary>
            public SingleAttributeContainerBase(int incIndex, string incName, SingleAttributeContainerBase parent = null)
            {
                this.Index = incIndex;
                this.Name = incName;
                this.Parent = parent;
                this.Background = System.Windows.Media.Brushes.White;
            }

            /// <summary>
            /// Null means the entry is a leaf; any list, even an empty one, makes
            /// ListBox_SelectionChanged open a new column.
            /// </summary>
            public abstract AttributeList GetChildAttributeList();

            /// <summary>
            /// Overrides prepend their own path segment to the suffix passed in, and plain
            /// attributes hand the result on to their parent.
            /// </summary>
            public abstract void GeneratePathString(ref string path);

            /// <summary>
            /// Merges an instance list with a prototype list without repeating ids. Instance
            /// attributes are all copied first, then only prototype attributes whose Id was not
            /// seen. With instance a and b and prototype b and c, the result is a, the instance b,
            /// then c. Undo tracking is suspended, and PathParent is Source when it is an
            /// IPathNode, otherwise null.
            /// </summary>
            public AttributeList GenerateUniqueList(
                ReadOnlyCollection<Attribute> instanceList,
                ReadOnlyCollection<Attribute> prototypeList)
            {
                using (var ignored = UndoManager.IgnoreChanges())
                {
                    AttributeList outputList = new AttributeList();

                    HashSet<string> attributeIdSet = new HashSet<string>();


                    outputList.PathParent = (this.Source as IPathNode);

                    //Copy Instance list
                    if (instanceList != null)
                    {
                        // Every instance attribute is copied, even one repeating an Id already in
                        // the set; the set only gates the prototype pass.
                        foreach (Attribute attribute in instanceList)
                        {
                            outputList.AddCopy(attribute);
                            if (!attributeIdSet.Contains(attribute.Id))
                            {
                                attributeIdSet.Add(attribute.Id);
                            }
                        }
                    }

                    //Copy non-overridden prototype list
                    if (prototypeList != null)
                    {
                        foreach (Attribute attribute in prototypeList)
                        {
                            if (!attributeIdSet.Contains(attribute.Id))
                            {
                                attributeIdSet.Add(attribute.Id);
                                outputList.AddCopy(attribute);
                            }
                        }
                    }

                    return outputList;
                }
            }

            /// <summary>
            /// This function will generate the color or text attribute list, using the prototype attributes
            /// if needed. Adding only one copy of the overridden attributes or additional instance only attributes. 
            /// Essentially generating a unique AttributeList
            /// </summary>
            protected AttributeList GetChildAttributeList<AspectType>(
                System.Func<KeyValuePair<string, DrataZo.GameObjects.Attributes.Attribute>, bool> filterPredicate,
                AspectType prototypeAspect)
                where AspectType : class, DrataZo.GameObjects.IAttributeHolder
            {
                AttributeList outputList = null;
                // A Source of another type yields null, making the entry a leaf.
                AspectType aspect = Source as AspectType;
                if (aspect != null)
                {
                    // With instance attributes present they lead, and prototype attributes fill
                    // the gaps; with none, the prototype list alone is copied.
                    if (aspect.Attributes != null)
                    {
                        if (prototypeAspect != null)
                        {
                            outputList = this.GenerateUniqueList(aspect.Attributes.ReadOnlyList, prototypeAspect.Attributes.ReadOnlyList);
                        }
                        else
                        {
                            outputList = this.GenerateUniqueList(aspect.Attributes.ReadOnlyList, null);
                        }
                    }
                    else if (prototypeAspect != null)
                    {
                        outputList = this.GenerateUniqueList(prototypeAspect.Attributes.ReadOnlyList, null);
                    }
                }

                // The filter runs after the merge, so prototype attributes are filtered too; the
                // physics container uses it to drop attributes whose value is an
                // EnumerationAttribute.
                if (outputList != null && filterPredicate != null)
                {
                    outputList.RemoveAttributes(filterPredicate);
                }

                return outputList;
            }
        }

        //hack for functions//
        public class SingleFunctionListContainer : SingleAttributeContainerBase
        {
            /// <summary>
            /// Source is set to the shared function collection; the name given to the base
            /// constructor is what the entry shows.
            /// </summary>
            public SingleFunctionListContainer(int incIndex) : base(incIndex, "Functions")
            {
                this.Source = FunctionInfo.Functions;
            }

            /// <summary>
            /// A new list is built on every call. Its items are the function attributes themselves,
            /// not copies. Building it for the browser logs no undo step.
            /// </summary>
            public override AttributeList GetChildAttributeList()
            {
                using (var ignored = UndoManager.IgnoreChanges())
                {
                    AttributeList attList = new AttributeList();
                    attList.Name = "Functions";

                    foreach (var item in FunctionInfo.Functions)
                    {
                        attList.Add(item);
                    }
                    return attList;
                }
            }

            /// <summary>
            /// Functions contribute no path segment.
            /// </summary>
            public override void GeneratePathString(ref string path)
            {
            }
        }

        public class SingleAttributesBrowserRootContainer : SingleAttributeContainerBase
        {
            /// <summary>
            /// Source points at the entry itself so IsBranch, which checks the Source type, treats
            /// the root as a branch.
            /// </summary>
            public SingleAttributesBrowserRootContainer(int incIndex) : base(incIndex, "Attributes")
            {
                this.Source = this;
            }

            /// <summary>
            /// Null sends ListBox_SelectionChanged to its leaf branch, where the root column is
            /// built from the DataContext.
            /// </summary>
            public override AttributeList GetChildAttributeList()
            {
                return null;
            }

            public override void GeneratePathString(ref string path)
            {
            }
        }

        /// <summary>
        /// This is a single attribute container in other words it holds one variable. It will include the name of the item and
        /// what kind of widget to use on the gui. Which is default by the type of value it is.
        /// </summary>
        public class SingleAttributeContainer : SingleAttributeContainerBase
        {
            /// <summary>
            /// Wraps one attribute; it opens a column only when that attribute is itself an
            /// AttributeList.
            /// </summary>
            public SingleAttributeContainer(int incIndex, GameObjects.Attributes.Attribute attribute, SingleAttributeContainerBase parent = null)
                : base(incIndex, attribute, parent)
            {
            }

            public override AttributeList GetChildAttributeList()
            {
                if (this.Source is AttributeList)
                {
                    return this.Source as AttributeList;
                }
                else
                {
                     return null;
                }
            }

            /// <summary>
            /// Prepends a dot and the shown Name, then lets the parent add its prefix. Name is the
            /// localized display text; under an actor entry a suffix of .speed becomes
            /// self.attributes.speed.
            /// </summary>
            public override void GeneratePathString(ref string path)
            {
                path = "." + this.Name + path;
                this.Parent.GeneratePathString(ref path);

            }
        }

        /// <summary>
        /// Root level entry for the project's game object; its children are the game's attributes
        /// list itself, not a merged copy.
        /// </summary>
        public class SingleGameAttributeContainer : SingleAttributeContainerBase
        {
            public SingleGameAttributeContainer(int incIndex, GameObjects.Game game, SingleAttributeContainerBase parent = null)
                : base(incIndex, "Game", parent)
            {
                this.Source = game;
            }

            public override AttributeList GetChildAttributeList()
            {
                if (this.Source is GameObjects.Game)
                {
                    return (this.Source as GameObjects.Game).Attributes;
                }
                else
                {
                    return null;
                }
            }

            /// <summary>
            /// Game attribute paths start at game.attributes.
            /// </summary>
            public override void GeneratePathString(ref string path)
            {
                path = "game.attributes" + path;
            }
        }


        /// <summary>
        /// Root level entry for the current scene; opening it also adds a layers entry ahead of the
        /// scene attributes.
        /// </summary>
        public class SingleSceneAttributeContainer : SingleAttributeContainerBase
        {
            public SingleSceneAttributeContainer(int incIndex, GameObjects.Scene scene, SingleAttributeContainerBase parent = null)
                : base(incIndex, "Scene", parent)
            {
                this.Source = scene;
            }

            public override AttributeList GetChildAttributeList()
            {
                if (this.Source is GameObjects.Scene)
                {
                    return (this.Source as GameObjects.Scene).Attributes;
                }
                else
                {
                    return null;
                }
            }

            public override void GeneratePathString(ref string path)
            {
                // Scene attribute paths start at scene.attributes.
                path = "scene.attributes" + path;
            }
        }

        /// <summary>
        /// Root level entry for the project's devices object, showing its attributes directly.
        /// </summary>
        public class SingleDevicesAttributeContainer : SingleAttributeContainerBase
        {
            public SingleDevicesAttributeContainer(int incIndex, GameObjects.Devices devices, SingleAttributeContainerBase parent = null)
                : base(incIndex, "Devices", parent)
            {
                this.Source = devices;
            }

            public override AttributeList GetChildAttributeList()
            {
                if (this.Source is GameObjects.Devices)
                {
                    return (this.Source as GameObjects.Devices).Attributes;
                }
                else
                {
                    return null;
                }
            }

            public override void GeneratePathString(ref string path)
            {
                // Device attribute paths are prefixed with game only.
                path = "game" + path;
            }
        }

        #region aspect containers

        /// <summary>
        /// Attribute container wrapping the graphics aspect, this will take the prototype into account when
        /// generating its child attribute list
        /// </summary>
        public class SingleGraphicsAttributeContainer : SingleAttributeContainerBase
        {
            /// <summary>
            /// The optional graphics aspect. If the parent actor has a prototype then the prototyped
            /// Graphics aspect will be included in the child attribute list.
            /// </summary>
            private DrataZo.GameObjects.Graphics PrototypeAspect
            {
                // Stored apart from Source so the merge in GetChildAttributeList can read both.
                get;
                set;
            }

            /// <summary>
            /// Source holds the actor's own graphics aspect; the prototype, when given, fills
            /// attributes the actor does not override.
            /// </summary>
            public SingleGraphicsAttributeContainer(
                int incIndex,
                GameObjects.Graphics graphics,
                SingleAttributeContainerBase parent = null,
                GameObjects.Graphics prototype = null)
                : base(incIndex, "Graphics", parent)
            {
                this.Source = graphics;
                this.PrototypeAspect = prototype;
            }

            public override AttributeList GetChildAttributeList()
            {
                // No filter is applied, so every merged graphics attribute is listed.
                return base.GetChildAttributeList<DrataZo.GameObjects.Graphics>(null, this.PrototypeAspect);
            }

            /// <summary>
            /// Adds no segment of its own; the prefix comes from the parent alone.
            /// </summary>
            public override void GeneratePathString(ref string path)
            {
                this.Parent.GeneratePathString(ref path);
            }
        }

        /// <summary>
        /// Attribute container wrapping the motion aspect, this will take the prototype into account when
        /// generating its child attribute list
        /// </summary>
        public class SingleMotionAttributeContainer : SingleAttributeContainerBase
        {
            /// <summary>
            /// The optional motion aspect. If the parent actor has a prototype then the prototyped
            /// Motion aspect will be included in the child attribute list.
            /// </summary>
            private DrataZo.GameObjects.Motion PrototypeAspect
            {
                // Stored apart from Source so the merge in GetChildAttributeList can read both.
                get;
                set;
            }

            /// <summary>
            /// Source holds the actor's own motion aspect; the prototype, when given, fills
            /// attributes the actor does not override.
            /// </summary>
            public SingleMotionAttributeContainer(
                int incIndex,
                GameObjects.Motion motion,
                SingleAttributeContainerBase parent = null,
                GameObjects.Motion prototype = null)
                : base(incIndex, "Motion", parent)
            {
                this.Source = motion;
                this.PrototypeAspect = prototype;
            }

            public override AttributeList GetChildAttributeList()
            {
                // No filter is applied, so every merged motion attribute is listed.
                return base.GetChildAttributeList<DrataZo.GameObjects.Motion>(null, this.PrototypeAspect);
            }

            public override void GeneratePathString(ref string path)
            {
                // Adds no segment of its own; the prefix comes from the parent alone.
                this.Parent.GeneratePathString(ref path);
            }
        }

        /// <summary>
        /// Attribute container wrapping the physics aspect, this will take the prototype into account when
        /// generating its child attribute list
        /// </summary>
        public class SinglePhysicsAttributeContainer : SingleAttributeContainerBase
        {
            /// <summary>
            /// The optional physics aspect. If the parent actor has a prototype then the prototyped
            /// Physics aspect will be included in the child attribute list.
            /// </summary>
            private DrataZo.GameObjects.Physics PrototypeAspect
            {
                // Stored apart from Source so the merge in GetChildAttributeList can read both.
                get;
                set;
            }

            /// <summary>
            /// Source holds the actor's own physics aspect; the prototype, when given, fills
            /// attributes the actor does not override.
            /// </summary>
            public SinglePhysicsAttributeContainer(
                int incIndex,
                GameObjects.Physics physics,
                SingleAttributeContainerBase parent = null,
                GameObjects.Physics prototype = null)
                : base(incIndex, "Physics", parent)
            {
                this.Source = physics;
                this.PrototypeAspect = prototype;
            }

            //this gets the list of attributes that will show under physics
            public override AttributeList GetChildAttributeList()
            {
                // Physics attributes whose value is an EnumerationAttribute are removed from the
                // merged list before it is shown.
                return base.GetChildAttributeList<DrataZo.GameObjects.Physics>((attribute) => attribute.Value is EnumerationAttribute, this.PrototypeAspect);
            }

            public override void GeneratePathString(ref string path)
            {
                // Adds no segment of its own; the prefix comes from the parent alone.
                this.Parent.GeneratePathString(ref path);
            }
        }

#endregion // aspect containers



        public class SingleLayerListAttributeContainer : SingleAttributeContainerBase
        {
            /// <summary>
            /// One empty list shared by every instance, returned only so the entry counts as a
            /// branch; nothing in this class adds to it.
            /// </summary>
            private static AttributeList s_return = new AttributeList();

            /// <summary>
            /// Source is the scene's layer collection, from which ListBox_SelectionChanged builds
            /// one entry per layer.
            /// </summary>
            public SingleLayerListAttributeContainer(int incIndex, UndoableList<Layer> layers, SingleAttributeContainerBase parent = null)
                : base(incIndex, "layers", parent)
            {
                this.Source = layers;
            }

            public override AttributeList GetChildAttributeList()
            {
                return SingleLayerListAttributeContainer.s_return;
            }

            public override void GeneratePathString(ref string path)
            {
                // Paths under the layer list start at scene.layers.
                path = "scene.layers" + path;
            }
        }
        public class SingleActorListAttributeContainer : SingleAttributeContainerBase
        {
            /// <summary>
            /// One empty list shared by every instance, returned only so the entry counts as a
            /// branch; nothing in this class adds to it.
            /// </summary>
            private static AttributeList s_return = new AttributeList();

            /// <summary>
            /// Source is the list of a layer's actors, from which ListBox_SelectionChanged builds
            /// one actor entry each.
            /// </summary>
            public SingleActorListAttributeContainer(int incIndex, UndoableList<Actor> actors, SingleAttributeContainerBase parent = null)
                : base(incIndex, "actors", parent)
            {
                this.Source = actors;
            }

            public override AttributeList GetChildAttributeList()
            {
                return SingleActorListAttributeContainer.s_return;
            }

            public override void GeneratePathString(ref string path)
            {
                path = "scene.layers" + path;
            }
        }
        public class SingleLayerAttributeContainer : SingleAttributeContainerBase
        {
            /// <summary>
            /// The shown name is read once, from the layer's name attribute text, when the entry is
            /// created.
            /// </summary>
            public SingleLayerAttributeContainer(int incIndex, DrataZo.GameObjects.Layer layer, SingleAttributeContainerBase parent = null)
                : base(incIndex, layer.Attributes["name"].Text, parent)
            {
                this.Source = layer;
            }

            /// <summary>
            /// Opening a layer shows the layer's own attributes list, possibly after an actor list
            /// entry.
            /// </summary>
            public override AttributeList GetChildAttributeList()
            {
                if (this.Source is DrataZo.GameObjects.Layer)
                {
                    return (this.Source as DrataZo.GameObjects.Layer).Attributes;
                }
                else
                {
                    return null;
                }
            }

            public override void GeneratePathString(ref string path)
            {
                // Paths under a layer start at scene.layers.
                path = "scene.layers" + path;
            }
        }
        public class SingleActorAttributeContainer : SingleAttributeContainerBase
        {
            /// <summary>
            /// The shown name is taken from the prototype actor when PrototypeAspectInterface is an
            /// Actor, otherwise from the actor itself.
            /// </summary>
            public SingleActorAttributeContainer(int incIndex, DrataZo.GameObjects.Actor actor, SingleAttributeContainerBase parent = null)
                : base(incIndex, actor.PrototypeAspectInterface is Actor ? (actor.PrototypeAspectInterface as Actor).Name.Text : actor.Name.Text, parent)
            {
                this.Source = actor;
            }

            /// <summary>
            /// Builds a fresh merged list on every call, with prototype attributes filling in what
            /// the actor lacks; a non-actor Source yields null.
            /// </summary>
            public override AttributeList GetChildAttributeList()
            {
                if (this.Source is DrataZo.GameObjects.Actor)
                {
                    if ((this.Source as DrataZo.GameObjects.Actor).PrototypeAspectInterface is Actor)
                    {
                        return GenerateUniqueList((this.Source as DrataZo.GameObjects.Actor).Attributes.ReadOnlyList, ((this.Source as DrataZo.GameObjects.Actor).PrototypeAspectInterface as Actor).Attributes.ReadOnlyList);
                    }
                    else
                    {
                        return GenerateUniqueList((this.Source as DrataZo.GameObjects.Actor).Attributes.ReadOnlyList, null);
                    }
                }
                return null;
            }

            public override void GeneratePathString(ref string path)
            {
                // Actor attribute paths are relative to the actor, starting at self.attributes.
                path = "self.attributes" + path;
            }
        }
        /// <summary>
        /// One column. Every entry it creates is stamped with the column's Index, and
        /// AttributePathPath is the collection shown for that column.
        /// </summary>
        public class AttributesContainer
        {
            private int Index { get; set; }
            public ObservableCollection<SingleAttributeContainerBase> AttributePathPath { get; set; }

            public AttributesContainer(int incIndex)
            {
                this.Index = incIndex;
                AttributePathPath = new ObservableCollection<SingleAttributeContainerBase>();
            }

            /// <summary>
            /// Wraps each attribute of the list in its own entry, all sharing the given parent.
            /// </summary>
            public void AddAttributeList(AttributeList attributeSource, SingleAttributeContainerBase parent)
            {
                SingleAttributeContainer attributeContainer;
                foreach (GameObjects.Attributes.Attribute key in attributeSource.ReadOnlyList)
                {
                    attributeContainer = new SingleAttributeContainer(this.Index, key, parent);
                    AttributePathPath.Add(attributeContainer);
                }


            }

            /// <summary>
            /// Same as the overload above, followed by Graphics, Motion and Physics entries for the
            /// actor. The actor must be non-null, and when its PrototypeAspectInterface is an
            /// Actor, each aspect entry also gets the prototype's matching aspect to merge with.
            /// </summary>
            public void AddAttributeList(AttributeList attributeSource, SingleAttributeContainerBase parent, Actor extras)
            {
                SingleAttributeContainer attributeContainer;
                foreach (GameObjects.Attributes.Attribute key in attributeSource.ReadOnlyList)
                {
                    attributeContainer = new SingleAttributeContainer(this.Index, key, parent);
                    AttributePathPath.Add(attributeContainer);
                }

                if (extras.PrototypeAspectInterface is DrataZo.GameObjects.Actor)
                {
                    AttributePathPath.Add(new SingleGraphicsAttributeContainer(Index, extras.Aspects.Graphics, parent, (extras.PrototypeAspectInterface as DrataZo.GameObjects.Actor).Aspects.Graphics));
                    AttributePathPath.Add(new SingleMotionAttributeContainer(Index, extras.Aspects.Motion, parent, (extras.PrototypeAspectInterface as DrataZo.GameObjects.Actor).Aspects.Motion));
                    AttributePathPath.Add(new SinglePhysicsAttributeContainer(Index, extras.Aspects.Physics, parent, (extras.PrototypeAspectInterface as DrataZo.GameObjects.Actor).Aspects.Physics));
                }
                else
                {
                    AttributePathPath.Add(new SingleGraphicsAttributeContainer(Index, extras.Aspects.Graphics, parent));
                    AttributePathPath.Add(new SingleMotionAttributeContainer(Index, extras.Aspects.Motion, parent));
                    AttributePathPath.Add(new SinglePhysicsAttributeContainer(Index, extras.Aspects.Physics, parent));
                }


            }

            /// <summary>
            /// Matches names exactly and case sensitively; unknown names add nothing. Sources are
            /// read from the project and main page singletons at call time, and the entries get no
            /// parent.
            /// </summary>
            public void AddSingleAttribute(string name)
            {
                


                if (name == "Game")
                {
                    AttributePathPath.Add(new SingleGameAttributeContainer(this.Index, ProjectManager.Instance.Game));
                }
                else if (name == "Devices")
                {
                    AttributePathPath.Add(new SingleDevicesAttributeContainer(this.Index, ProjectManager.Instance.Devices));
                }
                else if (name == "Scene")
                {
                    AttributePathPath.Add(new SingleSceneAttributeContainer(this.Index, MainPage.Instance.CurrentScene));
                }
                else if (name == "layers")
                {
                    // A scene with no layers, or a null layer collection, gets no layers entry.
                    if (MainPage.Instance.CurrentScene.Layers != null && MainPage.Instance.CurrentScene.Layers.Count > 0)
                    {
                        AttributePathPath.Add(new SingleLayerListAttributeContainer(this.Index, MainPage.Instance.CurrentScene.Layers));
                    }
                }
                else if (name == "Functions")
                {
                    AttributePathPath.Add(new SingleFunctionListContainer(this.Index));
                }
                else if (name == "Attributes")
                {
                    AttributePathPath.Add(new SingleAttributesBrowserRootContainer(this.Index));
                }
            }

            /// <summary>
            /// Null actors are ignored; the entry gets no parent, so its selection does not record
            /// SelectedActor.
            /// </summary>
            public void AddSingleAttribute(GameObjects.Actor actor)
            {
                if (actor != null)
                {
                    this.AttributePathPath.Add(new SingleActorAttributeContainer(this.Index, actor));
                }
            }

            /// <summary>
            /// Null layers are ignored; the entry gets no parent.
            /// </summary>
            public void AddSingleAttribute(GameObjects.Layer layer)
            {
                if (layer != null)
                {
                    this.AttributePathPath.Add(new SingleLayerAttributeContainer(this.Index, layer));
                }
            }
        }



        /// <summary>
        /// Registered with bubble routing, so the event travels from this control up through its
        /// ancestors.
        /// </summary>
        public static readonly RoutedEvent AttributeClickedEvent = EventManager.RegisterRoutedEvent(
            "AttributeClicked", RoutingStrategy.Bubble, typeof(AttributeClickedEventHandler), typeof(AttributesSelectionView));

        /// <summary>
        /// Registered with bubble routing, like AttributeClickedEvent, carrying the clicked
        /// function instead of a path.
        /// </summary>
        public static readonly RoutedEvent FunctionClickedEvent = EventManager.RegisterRoutedEvent(
            "FunctionClicked", RoutingStrategy.Bubble, typeof(FunctionClickedEventHandler), typeof(AttributesSelectionView));


        #region IDragSource implementation

        /// <summary>
        /// Only plain attribute entries can be dragged; other entries are ignored. The payload is a
        /// path context for another picked actor's attribute or for an ordinary attribute, or a new
        /// Behavior describing a function. DoDragDrop blocks until the drop ends; failures are
        /// written to the console.
        /// </summary>
        public void BeginDrag()
        {
            SingleAttributeContainer cont = this.m_dragDataContext as SingleAttributeContainer;
            if (cont != null)
            {
                // Checked before the function case and built the same way as in
                // SetSelectedAttributeContent, so a drag and a double click yield the same path.
                if (this.SelectedActor != null && this.SelectedActor != MainPage.Instance.CurrentActor)
                {

                    string path =
                         "scene.layers."
                        + (this.SelectedActor.PathParent as Layer).Id
                        + ".actors."
                        + this.SelectedActor.Id
                        + ((m_dragDataContext as SingleAttributeContainer).Source as Attribute).GetPathFromNode().Replace("self","")
                        ;

                    try
                    { 
                        DragDrop.DoDragDrop(this, PathTree.GetPathContext(path), DragDropEffects.All);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("DragDrop exception: {0}", ex);
                    }
                    finally
                    {
                        // Cleared so that further mouse moves after the drop do not start a second
                        // drag.
                        this.m_dragging = false;
                    }

                    return;
                }

                if (cont.Source is FunctionInfoAttribute)
                {
                    // The behavior carries the function's name as display name, the function type,
                    // and the placeholder variables as description.
                    Behavior behavior = new Behavior()
                    {
                        Info = new UXInfo() { DisplayName = (cont.Source as FunctionInfoAttribute).Data.Name, Type = UXInfoType.Function.ToString(), Description = (cont.Source as FunctionInfoAttribute).Data.PlaceholderVariables }
                    };
                    try
                    { 
                        DragDrop.DoDragDrop(this, behavior, DragDropEffects.All);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("DragDrop exception: {0}", ex);
                    }
                }
                else
                {
                    try
                    { 
                        DragDrop.DoDragDrop(this, PathTree.GetPathContext((cont.Source as Attribute).GetPathFromNode()), DragDropEffects.All);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("DragDrop exception: {0}", ex);
                    }
                }

                // Cleared after the drop so that further mouse moves do not start another drag.
                this.m_dragging = false;
            }
        }


        /// <summary>
        /// Pointer position at the last press, measured against this control.
        /// </summary>
        private Point m_start;
        /// <summary>
        /// Armed by a press and cleared by release or by the end of a drag; IDragSource_MouseMove
        /// only measures distance while it is set.
        /// </summary>
        private bool m_dragging = false;

        /// <summary>
        /// Records what was pressed and where, then arms the drag.
        /// </summary>
        public void IDragSource_MouseDown(object sender, MouseEventArgs e)
        {
            this.m_dragDataContext = (sender as FrameworkElement).DataContext;

            // Store starting position. 
            m_start = CorrectMouseMethods.CorrectGetPosition(this);

            m_dragging = true;

            // A list box raises no selection change when its already selected entry is pressed
            // again, so the stored selection is replayed to rebuild the columns to its right.
            // Before any selection the stored sender is null and the replay is skipped.
            if (this.m_sender is ListBox && sender is FrameworkElement)
            {
                if ((this.m_sender as ListBox).SelectedItem == (sender as FrameworkElement).DataContext)
                {
                    ListBox_SelectionChanged(m_sender, m_e);
                }
            }
        }

        public void IDragSource_MouseUp(object sender, MouseEventArgs e)
        {
            // Reset dragging to false 
            this.m_dragging = false;
        }

        /// <summary>
        /// Starts a drag once the pointer has moved more than the threshold while armed.
        /// </summary>
        public void IDragSource_MouseMove(object sender, MouseEventArgs e)
        {
            // If drag is being performed 
            if (this.m_dragging)
            {
                Point position = CorrectMouseMethods.CorrectGetPosition(this);

                // Straight line distance from the press point: from (0,0) to (6,8) it is exactly
                // 10, which does not start a drag, while (6,9) gives about 10.8, which does.
                double distance = Math.Sqrt(Math.Pow(position.X - m_start.X, 2) + Math.Pow(position.Y - m_start.Y, 2));

                // Check distance 
                if (distance > m_threshold)
                {
                    // Call begin drag method 
                    this.BeginDrag();
                }
            }
        }

        #endregion IDragSource implementation

        #region Event Handling

        /*
         * We use the previewmousedown event to check for double click events to change the current attribute from this
         * browser tool
         */
        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click counts. Entries with no child list are reported as picked;
            // branches are left to the normal selection handling.
            if (e.ClickCount == 2)
            {
                // The grid's data context is expected to be the entry shown in that row.
                SingleAttributeContainerBase container = (sender as Grid).DataContext as SingleAttributeContainerBase;

                AttributeList childAttributeList = container.GetChildAttributeList();

                if (childAttributeList == null)
                {
                    this.SetSelectedAttributeContent(container);
                }
                else
                {
                    e.Handled = false;
                }
            }
        }

        #endregion // Event Handling
    }
}
