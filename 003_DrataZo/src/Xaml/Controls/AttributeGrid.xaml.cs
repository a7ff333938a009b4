/*
 * Shows an attribute holder's attributes as an editable table of rows, and lets the user edit,
 * add, select, revert and remove them. When the DataContext changes, the grid collects eight
 * lists: the holder's own list, its graphics, motion and physics aspect lists, and the prototype
 * counterparts of all four. InitGrid turns these lists into a tree of AttributeGridItem objects.
 * UpdateGrid then lays that tree out in m_attributeGrid, one row per visible item: a background
 * canvas, the name item, a value editor and a type label. Selection is kept as a grid row number,
 * so it must be found again after every relayout, and UpdateGrid clears it. A row still showing
 * its prototype value becomes the holder's own copy when its editor raises AttributeFocus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Specialized;

using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects;
using DrataZo.Utility;
using DrataZo.Undo;

namespace DrataZo.Xaml.Controls
{
    /// <summary>
    /// Interaction logic for AttributeGrid.xaml
    /// </summary>
    public partial class AttributeGrid : UserControl
    {
        public delegate void SelectionChangedEventHandler(object sender, RoutedEventArgs e);

        /// <summary>
        /// Bubbling event the grid listens for on each editor it creates; receiving it from a row
        /// that still shows a prototype value makes the holder take its own copy of that attribute.
        /// </summary>
        public static readonly RoutedEvent AttributeFocus = EventManager.RegisterRoutedEvent("AttributeFocus", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AttributeGrid));
        /// <summary>
        /// Raised by the Selected setter on every change of the selected row, including a change to
        /// no selection.
        /// </summary>
        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(AttributeGrid));

        /// <summary>
        /// Row number in m_attributeGrid, not an index into m_items; rows count every visible item
        /// in depth-first order, so the same attribute can get a different number after a relayout.
        /// </summary>
        private int? m_selectedIndex = null;

        /// <summary>
        /// Holds top-level items only, in the order InitGrid adds them; child items hang off each
        /// item's ChildAttributes and are reached only through the recursion in AddGridItem.
        /// </summary>
        private List<AttributeGridItem> m_items = new List<AttributeGridItem>();
        private List<AttributeGridItem> Items
        {
            get { return m_items; }
        }

        /// <summary>
        /// The holder's own top-level list; it is the only list whose collection changes the grid
        /// subscribes to.
        /// </summary>
        AttributeList m_attributeList;
        /// <summary>
        /// The prototype's top-level list, or null when the holder has no prototype; rows whose key
        /// exists only here show the prototype value.
        /// </summary>
        AttributeList m_prototypeAttributeList;
        /// <summary>
        /// Numbering counter for AddCustomAttribute; it is never reset, not even when the
        /// DataContext changes.
        /// </summary>
        int m_numCustomAttributes;
        /// <summary>
        /// Set while InitGrid rebuilds m_items, so any UpdateGrid call made meanwhile returns at
        /// once instead of laying out a half-built tree.
        /// </summary>
        bool m_initializing;

        /// <summary>
        /// Aspect lists of the holder itself. Each is null when the holder lacks that aspect or
        /// RevertSelected dropped it, and CreateAttributeFromPrototype fills it with a clone of the
        /// prototype list.
        /// </summary>
        AttributeList m_graphics;
        AttributeList m_motion;
        AttributeList m_physics;
        /// <summary>
        /// Aspect lists of the prototype, used as the source for copies and compared by reference
        /// to tell which aspect a header item stands for.
        /// </summary>
        AttributeList m_prototypeGraphics;
        AttributeList m_prototypeMotion;
        AttributeList m_prototypePhysics;

        public AttributeGrid()
        {
            InitializeComponent();

            m_initializing = false;
        }
        /// <summary>
        /// Setting it resets the old row's colour, finds the name item in column 0 of the new row,
        /// highlights it and raises SelectionChanged. Setting the current value again does nothing
        /// and raises no event.
        /// </summary>
        public int? Selected
        {
            get
            {
                return m_selectedIndex;
            }
            set
            {
                if (m_selectedIndex == value)
                {
                    return;
                }

                // The old colour must be restored before the index changes, since
                // SetDefaultItemColor finds the background canvas through the item's own row.
                if (m_selectedIndex != null)
                {
                    SetDefaultItemColor(this.SelectedItem);
                }

                m_selectedIndex = value;

                if (m_selectedIndex != null)
                {
                    // If no name item sits in that row, SelectedItem becomes null while the index
                    // keeps the new value, and the event is still raised.
                    this.SelectedItem = m_attributeGrid.Children.Cast<UIElement>().FirstOrDefault(x => Grid.GetRow(x) == m_selectedIndex && Grid.GetColumn(x) == 0 && (x.GetType() == typeof(AttributeGridItem))) as AttributeGridItem;
                    if (SelectedItem != null)
                    {
                        SetHilightItemColor(this.SelectedItem);
                    }
                }
                else
                {
                    this.SelectedItem = null;
                }

                RaiseSelectionChangedEvent();
            }
        }
        /// <summary>
        /// Set only by the Selected setter; null when nothing is selected or when the selected row
        /// has no name item.
        /// </summary>
        public AttributeGridItem SelectedItem { get; private set; }

        /// <summary>
        /// Turns an item into its current grid row; an item not yet placed in the grid reports row
        /// 0 through Grid.GetRow, which selects the first row.
        /// </summary>
        public void SetSelectedItem(AttributeGridItem newItem)
        {
            if (newItem != null)
            {
                int selectedRow = Grid.GetRow(newItem);
                this.Selected = selectedRow;
            }
            else
            {
                this.Selected = null;
            }
        }

        /// <summary>
        /// Creates a T in the holder's own list with a unique generated name and a random id, then
        /// selects its row and scrolls the enclosing ScrollViewer to its end. Nothing happens when
        /// no game is loaded or the grid has no own list.
        /// </summary>
        public void AddCustomAttribute<T>() where T : DrataZo.GameObjects.Attributes.Attribute, new()
        {
            if (ProjectManager.Instance.Game == null || m_attributeList == null)
            {
                return;
            }

            T attribute;
            // Construction, naming, id and parent links are all set inside the IgnoreChanges
            // scope; only the Add below happens outside it.
            using (UndoManager.IgnoreChanges())
            {
                attribute = new T();
                // The counter belongs to this grid instance and only counts up, past any name the
                // list already holds. Names are "New Attribute 1", "New Attribute 2" and so on,
                // even after removals.
                do
                {
                    int numNewAttribute = ++m_numCustomAttributes;
                    attribute.Name = UtilityMethods.ToLocalizedString("New Attribute") + " " + Convert.ToString(numNewAttribute);
                }
                while (m_attributeList.Any(existing => existing.Name == attribute.Name));
                attribute.Id = KeyGenerator.GenerateRandomObjectKey();
                attribute.ParentList = m_attributeList;
                attribute.PathParent = m_attributeList;
            }
            // The new row is looked up by name right after this, which depends on m_items having
            // been rebuilt by the collection-changed handler when the list reports the Add; if no
            // item matches, the method returns without selecting or scrolling.
            m_attributeList.Add(attribute);

            AttributeGridItem newFieldWidget = null;
            // Only top-level items are searched, which is where attributes of the holder's own
            // list appear.
            foreach (AttributeGridItem item in m_items)
            {
                if (item.AttributeName == attribute.Name)
                {
                    newFieldWidget = item;
                    break;
                }
            }

            if (newFieldWidget == null)
            {
                return;
            }

            SetSelectedItem(newFieldWidget);

            var parentScrollviewer = UtilityMethods.GetVisualParent<ScrollViewer>(this);
            if (parentScrollviewer == null)
            {
                return;
            }
            parentScrollviewer.ScrollToBottom();
        }

        /// <summary>
        /// Drops the holder's own value for the selected row so the prototype value shows again. An
        /// attribute inside a list is removed from that list by id. An aspect list has no parent
        /// list, so it is matched by reference against the three aspect fields and detached from
        /// this grid and the aspect holder. Items and rows are rebuilt whenever the row had a
        /// source attribute.
        /// </summary>
        public void RevertSelected()
        {
            if ((SelectedItem != null) && (SelectedItem.SourceAttribute != null))
            {
                var attributeList = SelectedItem.SourceAttribute.ParentList;
                if (attributeList != null)
                {
                    attributeList.RemoveAttribute(SelectedItem.SourceAttribute.Id);
                }
                else
                {
                    // Reached only for a source with no ParentList, such as an aspect header item;
                    // if none of the three fields matches, nothing is removed but the grid is
                    // still rebuilt.
                    if (SelectedItem.SourceAttribute == m_graphics)
                    {
                        m_graphics = null;
                        var aspectHolder = DataContext as IAspectHolder;
                        if (aspectHolder != null)
                        {
                            aspectHolder.Aspects.Graphics.Attributes = null;
                        }
                    }
                    else if (SelectedItem.SourceAttribute == m_motion)
                    {
                        m_motion = null;
                        var aspectHolder = DataContext as IAspectHolder;
                        if (aspectHolder != null)
                        {
                            aspectHolder.Aspects.Motion.Attributes = null;
                        }
                    }
                    else if (SelectedItem.SourceAttribute == m_physics)
                    {
                        m_physics = null;
                        var aspectHolder = DataContext as IAspectHolder;
                        if (aspectHolder != null)
                        {
                            aspectHolder.Aspects.Physics.Attributes = null;
                        }
                    }
                }

                InitGrid();
                UpdateGrid();
            }
        }

        /// <summary>
        /// Removes the selected attribute only when it has no prototype counterpart, so inherited
        /// rows cannot be deleted this way, and only if it has a parent list. Unlike
        /// RevertSelected, it does not call InitGrid or UpdateGrid itself.
        /// </summary>
        public void RemoveSelected()
        {
            if ((SelectedItem != null) && (SelectedItem.PrototypeAttribute == null) && (SelectedItem.SourceAttribute != null))
            {
                var attributeList = SelectedItem.SourceAttribute.ParentList;
                if (attributeList != null)
                {
                    attributeList.RemoveAttribute(SelectedItem.SourceAttribute.Id);
                }
            }
        }

        /// <summary>
        /// Rebuilds every row of m_attributeGrid from m_items. Selection is cleared first, while
        /// the old children still exist, so the old highlight is reset and SelectionChanged is
        /// raised.
        /// </summary>
        public void UpdateGrid()
        {
            if (m_initializing)
            {
                return;
            }

            // Running row counter that the recursive AddGridItem calls share by reference; e.g. a
            // header with two expanded children takes rows 0, 1 and 2, and the next top-level item
            // starts at row 3.
            int gridIdx = 0;
            this.Selected = null;
            m_attributeGrid.Children.Clear();
            m_attributeGrid.RowDefinitions.Clear();
            foreach (AttributeGridItem item in this.m_items)
            {
                AddGridItem(item, ref gridIdx);
            }
        }

        /// <summary>
        /// Adds one row for the item at row index, advances index by one, then recurses into the
        /// item's children when it is expanded, giving a depth-first layout. The background spans
        /// all three columns; the item sits in column 0, any editor in column 1 and the type label
        /// in column 2. Table attributes are skipped along with their whole subtree and take no
        /// row.
        /// </summary>
        void AddGridItem(AttributeGridItem item, ref int index)
        {
            item.GridRowElements.Clear();
            var attribute = item.DataContext as DrataZo.GameObjects.Attributes.Attribute;
            if (attribute is TableAttribute) return;
            // Captured before recursion moves index; every element of the row stores it in Tag, so
            // background_PreviewMouseDown can select the row from a click on any of them.
            int currentIndex = index;
            
            //background
            m_attributeGrid.RowDefinitions.Add(new RowDefinition());
            // The row's coloured background; SetDefaultItemColor and SetHilightItemColor find it
            // by row, column 0 and exact type Canvas.
            Canvas background = new Canvas();
            background.Tag = currentIndex;
            background.PreviewMouseDown += new MouseButtonEventHandler(background_PreviewMouseDown);

            Grid.SetRow(background, index);
            Grid.SetColumn(background, 0);
            Grid.SetColumnSpan(background, 3);
            m_attributeGrid.Children.Add(background);

            //attribute name
            Grid.SetRow(item, index);
            Grid.SetColumn(item, 0);

            m_attributeGrid.Children.Add(item);

            //default margins
            item.Margin = new Thickness(8, 0, 0, 0);

            // Called once the item is placed so its row parity is known; no row is highlighted
            // here, since UpdateGrid cleared the selection.
            SetDefaultItemColor(item);

            //attribute value control
            Control editor = attribute.CreateEditor();
            if (editor != null)
            {
                editor.Tag = currentIndex;
                // Same handler as the background, so clicking into an editor also selects its row;
                // the event is not marked handled, so the editor still gets the click.
                editor.PreviewMouseDown += new MouseButtonEventHandler(background_PreviewMouseDown);
            }

            //if textbox, style to hide
            if (editor is TextBox)
            {
                // Text editors get the HiddenTextBoxStyle resource of this control.
                editor.Style = this.Resources["HiddenTextBoxStyle"] as Style;
            }

            //align to center, default margins and height
            if (editor != null)
            {
                editor.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                editor.Margin = new Thickness(8, 0, 8, 0);
                editor.Height = 19;
            }

            if (editor != null)
            {
                editor.MaxWidth = 200;
                Grid.SetRow(editor, index);
                Grid.SetColumn(editor, 1);
                // Focus handling is attached only to editors, so only they can turn a prototype
                // row into an own attribute.
                AddAttributeFocusHandler(editor, OnAttributeGotFocus);

                m_attributeGrid.Children.Add(editor);
                item.GridRowElements.Add(editor);
            }

            //attribute type textblock
            var attributeType = new TextBlock()
            {
                Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF353535")),
                FontSize = 13,
                FontFamily = new FontFamily("Arial"),
                VerticalAlignment = System.Windows.VerticalAlignment.Center,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right
            };
            attributeType.Tag = currentIndex;
            attributeType.PreviewMouseDown += background_PreviewMouseDown;
            attributeType.Text = attribute.Type.ToLocalizedString();
            Grid.SetRow(attributeType, index);
            Grid.SetColumn(attributeType, 2);
            attributeType.Margin = new Thickness(0, 0, 8, 0);
            m_attributeGrid.Children.Add(attributeType);
            item.GridRowElements.Add(attributeType);

            // Incremented before children are added, so the first child takes the row directly
            // below its parent.
            index++;

            // Collapsed items keep their children in ChildAttributes but give them no rows.
            if ((item.ChildAttributes.Count > 0) && (item.IsExpanded))
            {
                foreach (AttributeGridItem childItem in item.ChildAttributes)
                {
                    AddGridItem(childItem, ref index);
                }
            }
        }

        /// <summary>
        /// Restores a row's normal background: even rows use the alternate brushes, odd rows the
        /// plain ones, each in a prototype variant when the item still shows its prototype value.
        /// For example, row 4 of an inherited item gets PrototypeAlternateRowBrush, and row 5 of an
        /// own item gets RowBrush.
        /// </summary>
        void SetDefaultItemColor(AttributeGridItem item)
        {
            if (item == null)
            {
                return;
            }

            int idx = Grid.GetRow(item);
            Canvas background = m_attributeGrid.Children.Cast<UIElement>().FirstOrDefault(x => Grid.GetRow(x) == idx && Grid.GetColumn(x) == 0 && (x.GetType() == typeof(Canvas))) as Canvas;
            if (background == null)
            {
                return;
            }

            if (idx % 2 == 0)
            {
                if (item.UsesPrototype)
                {
                    background.Background = (Brush)Resources["PrototypeAlternateRowBrush"];
                }
                else
                {
                    background.Background = (Brush)Resources["AlternateRowBrush"];
                }
            }
            else
            {
                if (item.UsesPrototype)
                {
                    background.Background = (Brush)Resources["PrototypeRowBrush"];
                }
                else
                {
                    background.Background = (Brush)Resources["RowBrush"];
                }
            }
        }

        /// <summary>
        /// Paints the row's background with HighlightBrush; SetDefaultItemColor restores it when
        /// the selection moves.
        /// </summary>
        void SetHilightItemColor(AttributeGridItem item)
        {
            if (item == null)
            {
                return;
            }

            int idx = Grid.GetRow(item);
            Canvas background = m_attributeGrid.Children.Cast<UIElement>().FirstOrDefault(x => Grid.GetRow(x) == idx && Grid.GetColumn(x) == 0 && (x.GetType() == typeof(Canvas))) as Canvas;
            if (background == null)
            {
                return;
            }

            background.Background = (Brush)Resources["HighlightBrush"];
        }

        /// <summary>
        /// Rebuilds m_items from the eight lists without touching the visual grid, so every caller
        /// follows it with UpdateGrid. The own attributes come first as flat rows, then one header
        /// item each for graphics, motion and physics.
        /// </summary>
        private void InitGrid()
        {
            using (UndoManager.IgnoreChanges())
            {
                // Any UpdateGrid reached during item initialisation returns early while this is
                // set.
                m_initializing = true;

                m_items.Clear();

                //custom attribute list
                AddAttributes(m_attributeList, m_prototypeAttributeList, "");

                //graphics attributes
                var header = Application.Current.Resources["Graphics"];
                // The header text comes from application resources when present, and falls back to
                // the plain English word otherwise.
                AddAttributes(m_graphics, m_prototypeGraphics, header != null ? header as string : "Graphics");
                header = Application.Current.Resources["Motion"];
                AddAttributes(m_motion, m_prototypeMotion, header != null ? header as string : "Motion");
                header = Application.Current.Resources["Physics"];
                AddAttributes(m_physics, m_prototypePhysics, header != null ? header as string : "Physics");

                m_initializing = false;
            }
        }

        /// <summary>
        /// With an empty header, adds one top-level item per key found in either list, passing the
        /// matching attribute from each side; either may be null. With a header, adds a single item
        /// for the whole lists, only if at least one of them exists. For example, prototype keys A
        /// and B with own keys B and C give three items: A with only a prototype, B with both, and
        /// C with only an own attribute.
        /// </summary>
        private void AddAttributes(AttributeList attributeList, AttributeList prototypeAttributeList, string header)
        {
            // Merges keys from both lists, so a key present in both yields a single row.
            var addedKeys = new HashSet<string>();
            if (header != "")
            {
                if (attributeList != null || prototypeAttributeList != null)
                {
                    AttributeGridItem item = new AttributeGridItem();
                    item.NameOverride = header;
                    m_items.Add(item);

                    // Level 0 and no parent mark a top-level item.
                    item.InitGridItem(attributeList, prototypeAttributeList, 0, this, null);
                }
            }
            else
            {
                if (prototypeAttributeList != null)
                {
                    foreach (string key in prototypeAttributeList.AttributeKeys)
                    {
                        addedKeys.Add(key);
                    }
                }
                if (attributeList != null)
                {
                    foreach (string key in attributeList.AttributeKeys)
                    {
                        addedKeys.Add(key);
                    }
                }

                foreach (string key in addedKeys)
                {
                    DrataZo.GameObjects.Attributes.Attribute attribute = null;
                    DrataZo.GameObjects.Attributes.Attribute prototype = null;
                    if (attributeList != null)
                    {
                        attribute = attributeList.GetAttribute(key);
                    }
                    if (prototypeAttributeList != null)
                    {
                        prototype = prototypeAttributeList.GetAttribute(key);
                    }
                    AttributeGridItem item = new AttributeGridItem();
                    m_items.Add(item);

                    item.InitGridItem(attribute, prototype, 0, this, null);
                }
            }
        }

        /// <summary>
        /// Handles AttributeFocus from an editor by finding the name item in column 0 of the same
        /// row. If that item still shows the prototype value, a deep copy becomes the holder's own
        /// attribute, the grid is laid out again, and the event is marked handled so it stops
        /// bubbling. The row is then selected.
        /// </summary>
        private void OnAttributeGotFocus(object sender, RoutedEventArgs e)
        {
            var control = sender as UIElement;
            if (control == null)
            {
                return;
            }
            var row = Grid.GetRow(control);
            var nameItem = m_attributeGrid.Children.Cast<UIElement>().FirstOrDefault(x => Grid.GetRow(x) == row && Grid.GetColumn(x) == 0 && (x.GetType() == typeof(AttributeGridItem))) as AttributeGridItem;
            if (nameItem == null)
            {
                return;
            }

            if (nameItem.UsesPrototype)
            {
                CreateAttributeFromPrototype(nameItem, true);
                UpdateGrid();

                e.Handled = true;
            }

            // UpdateGrid cleared the selection, so this assignment is not skipped as a repeat, and
            // it highlights the row with the same number in the new layout.
            this.Selected = row;
        }

        /// <summary>
        /// Turns a row that shows a prototype value into an own attribute of the holder and returns
        /// the item's source attribute. An item that already has a source, or does not use its
        /// prototype, is returned as it is. Aspect header items get a shallow clone of the
        /// prototype aspect list, which is also set on the aspect holder. Any other item's clone
        /// goes into the own top-level list, or into its parent's list, which a recursive shallow
        /// call creates first.
        /// </summary>
        private DrataZo.GameObjects.Attributes.Attribute CreateAttributeFromPrototype(AttributeGridItem item, bool deepClone)
        {
            if (item.UsesPrototype && item.SourceAttribute == null)
            {
                var prototype = item.PrototypeAttribute;

                // Aspect headers are recognised by reference to the prototype aspect lists, which
                // InitGrid passes as their prototype.
                if (prototype == this.m_prototypeGraphics)
                {
                    m_graphics = prototype.ShallowClone() as AttributeList;
                    item.DataContext = m_graphics;
                    item.UsesPrototype = false;
                    item.SourceAttribute = m_graphics;

                    var aspectHolder = DataContext as IAspectHolder;
                    if (aspectHolder != null)
                    {
                        aspectHolder.Aspects.Graphics.Attributes = m_graphics;
                    }
                }
                else if (prototype == this.m_prototypeMotion)
                {
                    m_motion = prototype.ShallowClone() as AttributeList;
                    item.DataContext = m_motion;
                    item.UsesPrototype = false;
                    item.SourceAttribute = m_motion;

                    var aspectHolder = DataContext as IAspectHolder;
                    if (aspectHolder != null)
                    {
                        aspectHolder.Aspects.Motion.Attributes = m_motion;
                    }
                }
                else if (prototype == this.m_prototypePhysics)
                {
                    m_physics = prototype.ShallowClone() as AttributeList;
                    item.DataContext = m_physics;
                    item.UsesPrototype = false;
                    item.SourceAttribute = m_physics;

                    var aspectHolder = DataContext as IAspectHolder;
                    if (aspectHolder != null)
                    {
                        aspectHolder.Aspects.Physics.Attributes = m_physics;
                    }
                }
                else
                {
                    if (item.ParentGridItem == null) 
                    {
                        var attribute = deepClone ? prototype.DeepClone() : prototype.ShallowClone();
                        attribute.ParentList = m_attributeList;
                        attribute.PathParent = m_attributeList;
                        m_attributeList.Add(attribute);
                        // A deep clone re-initialises the item from the new attribute, so its
                        // child items are rebuilt against the copy; a shallow clone only swaps the
                        // item's data context and source.
                        if (deepClone)
                        {
                            item.InitGridItem(attribute, item.PrototypeAttribute, item.TreeLevel, this, item.ParentGridItem);
                        }
                        else
                        {
                            item.DataContext = attribute;
                            item.UsesPrototype = false;
                            item.SourceAttribute = attribute;
                        }
                    }
                    else 
                    { 
                        // Recursion walks up to the nearest ancestor that already has an own
                        // source, creating copies on the way back down. For example, an unowned
                        // field under the graphics header first clones the graphics list onto the
                        // aspect holder, then adds its own copy to that list.
                        var parentList = CreateAttributeFromPrototype(item.ParentGridItem, false) as AttributeList;
                        try
                        {                        
                            var attribute = deepClone ? prototype.DeepClone() : prototype.ShallowClone();
                            attribute.ParentList = parentList;
                            attribute.PathParent = parentList;
                            parentList.Add(attribute);

                            if (deepClone)
                            {
                                item.InitGridItem(attribute, item.PrototypeAttribute, item.TreeLevel, this, item.ParentGridItem);
                            }
                            else
                            {
                                item.DataContext = attribute;
                                item.UsesPrototype = false;
                                item.SourceAttribute = attribute;
                            }
                        }
                        catch
                        {
                            // Any exception while cloning or adding is written to the console
                            // instead of propagating; the caller then gets whatever source the
                            // item holds, which may be null.
                            Console.WriteLine("ERROR: creating attribute form prototype failed.");
                        }
                    }
                }
            }

            return item.SourceAttribute;
        }

        /// <summary>
        /// Re-initialises the top-level item with this name from the DataContext's current
        /// attribute, plus the prototype's attribute of that name for an instanced holder with a
        /// prototype, then lays the grid out again. Expects the DataContext to be an
        /// IAttributeHolder and a top-level item with that name to exist.
        /// </summary>
        public void UpdateAttributeBindings(string attributeName)
        {
            var gridItem = m_items.Find(x => x.AttributeName == attributeName);

            var attributeHolder = this.DataContext as IAttributeHolder;
            var instancedAttributeHolder = this.DataContext as IInstancedAttributeHolder;

            var attribute = attributeHolder.Attributes.GetAttribute(attributeName);
            var prototype = instancedAttributeHolder == null || instancedAttributeHolder.PrototypeInterface == null ? null : instancedAttributeHolder.PrototypeInterface.Attributes.GetAttribute(attributeName);

            gridItem.InitGridItem(attribute, prototype, 0, this, null);
            this.UpdateGrid();
        }

        /// <summary>
        /// Rebinds the grid to a new DataContext: it moves the IAttributeGridChild parent link,
        /// moves the collection-changed subscription from the old own list to the new one, reloads
        /// all eight lists and rebuilds items and rows. The new value must be null or an
        /// IAttributeHolder; with null the grid ends up empty.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            using (UndoManager.IgnoreChanges())
            {
                if (e.OldValue is IAttributeGridChild)
                {
                    (e.OldValue as IAttributeGridChild).ParentGrid = null;
                }

                if (e.NewValue is IAttributeGridChild)
                {
                    (e.NewValue as IAttributeGridChild).ParentGrid = this;
                }

                // CollectionChangedEventManager is a weak event manager, so the list does not keep
                // this grid alive; removing the old subscription stops a list no longer shown from
                // rebuilding the grid.
                if (m_attributeList != null)
                {
                    CollectionChangedEventManager.RemoveHandler(m_attributeList, m_attributeList_CollectionChanged);

                }

                // All eight fields are cleared first, so no list from the previous holder survives
                // when the new one lacks it.
                m_attributeList = null;
                m_prototypeAttributeList = null;
                m_graphics = null;
                m_motion = null;
                m_physics = null;
                m_prototypeGraphics = null;
                m_prototypeMotion = null;
                m_prototypePhysics = null;

                var attributeHolder = (IAttributeHolder)e.NewValue;
                if (attributeHolder != null)
                {
                    m_attributeList = attributeHolder.Attributes;
                    CollectionChangedEventManager.AddHandler(m_attributeList, m_attributeList_CollectionChanged);
                    var instancedAttributeHolder = attributeHolder as IInstancedAttributeHolder;
                    if (instancedAttributeHolder != null && instancedAttributeHolder.PrototypeInterface != null)
                    {
                        m_prototypeAttributeList = instancedAttributeHolder.PrototypeInterface.Attributes;
                    }

                    //aspect attributes
                    var aspectHolder = e.NewValue as IAspectHolder;
                    if (aspectHolder != null)
                    {
                        // A missing aspect leaves its field null, so InitGrid adds no header for
                        // it unless the prototype has that aspect.
                        m_graphics = aspectHolder.Aspects.Graphics != null ? aspectHolder.Aspects.Graphics.Attributes : null;
                        m_motion = aspectHolder.Aspects.Motion != null ? aspectHolder.Aspects.Motion.Attributes : null;
                        m_physics = aspectHolder.Aspects.Physics != null ? aspectHolder.Aspects.Physics.Attributes : null;

                        var instancedAspectHolder = aspectHolder as IInstancedAspectHolder;
                        if (instancedAspectHolder != null)
                        {
                            var prototypeAspectHolder = instancedAspectHolder.PrototypeAspectInterface;
                            if (prototypeAspectHolder != null)
                            {
                                m_prototypeGraphics = prototypeAspectHolder.Aspects.Graphics != null ? prototypeAspectHolder.Aspects.Graphics.Attributes : null;
                                m_prototypeMotion = prototypeAspectHolder.Aspects.Motion != null ? prototypeAspectHolder.Aspects.Motion.Attributes : null;
                                m_prototypePhysics = prototypeAspectHolder.Aspects.Physics != null ? prototypeAspectHolder.Aspects.Physics.Attributes : null;
                            }
                        }
                    }
                }

                InitGrid();
                UpdateGrid();
            }
        }

        /// <summary>
        /// Any change to the own top-level list rebuilds the items and every row, which also clears
        /// the selection.
        /// </summary>
        private void m_attributeList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InitGrid();
            UpdateGrid();
        }

        /// <summary>
        /// Selects the row stored in the Tag of the clicked editor, background canvas or type
        /// label. Editors are caught by the Control check; Canvas and TextBlock are not Controls,
        /// so they reach their own branches. The event is not marked handled.
        /// </summary>
        private void background_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var eventSender = sender as Control;
            if (eventSender != null)
            {
                this.Selected = (int)eventSender.Tag;
                return;
            }

            var canvasSender = sender as Canvas;
            if (canvasSender != null)
            {
                this.Selected = (int)canvasSender.Tag;
                return;
            }

            var textBlockSender = sender as TextBlock;
            if (textBlockSender != null)
            {
                this.Selected = (int)textBlockSender.Tag;
            }
        }

        /// <summary>
        /// Registers a handler for the bubbling AttributeFocus event on any UIElement; other
        /// objects are ignored.
        /// </summary>
        public static void AddAttributeFocusHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var control = d as UIElement;
            if (control != null)
            {
                control.AddHandler(AttributeGrid.AttributeFocus, handler);
            }
        }

        /// <summary>
        /// Counterpart of AddAttributeFocusHandler, with the same rule for objects that are not
        /// UIElements.
        /// </summary>
        public static void RemoveAttributeFocusHandler(DependencyObject d, RoutedEventHandler handler)
        {
            var control = d as UIElement;
            if (control != null)
            {
                control.RemoveHandler(AttributeGrid.AttributeFocus, handler);
            }
        }

        /// <summary>
        /// CLR wrapper over the routed SelectionChangedEvent; since it bubbles, ancestors of the
        /// grid can also attach handlers.
        /// </summary>
        public event RoutedEventHandler SelectionChanged
        {
            add { this.AddHandler(SelectionChangedEvent, value); }
            remove { this.RemoveHandler(SelectionChangedEvent, value); }
        }

        /// <summary>
        /// Raised on this grid, so it bubbles up through the grid's visual ancestors.
        /// </summary>
        void RaiseSelectionChangedEvent()
        {
            var newEventArgs = new RoutedEventArgs(SelectionChangedEvent);
            this.RaiseEvent(newEventArgs);
        }
    }
}
