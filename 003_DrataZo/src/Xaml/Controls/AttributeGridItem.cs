using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using DrataZo.GameObjects.Attributes;
using Attribute = DrataZo.GameObjects.Attributes.Attribute;

namespace DrataZo.Xaml.Controls
{
    /// <summary>
    /// The name cell of one AttributeGrid row. It stands for the object's own attribute
    /// (SourceAttribute), the prototype's (PrototypeAttribute), or both; a list attribute gets one
    /// child item per key of the two lists, shown while the item is expanded.
    /// </summary>
    public class AttributeGridItem : UserControl
    {
        #region Fields

        /// <summary>
        /// The grid makes new items on each rebuild, so which rows are open is kept by name.
        /// </summary>
        private static readonly HashSet<string> s_expandedNames = new HashSet<string>();

        private readonly List<AttributeGridItem> m_childAttributes = new List<AttributeGridItem>();
        private readonly List<UIElement> m_gridRowElements = new List<UIElement>();
        private AttributeGrid m_grid;

        #endregion

        public AttributeGridItem()
        {
            PreviewMouseDown += OnPreviewMouseDown;
        }

        #region Properties

        /// <summary>
        /// The header text of an aspect section, shown in place of an attribute name.
        /// </summary>
        public string NameOverride { get; set; }

        public int TreeLevel { get; private set; }

        public AttributeGridItem ParentGridItem { get; private set; }

        public Attribute SourceAttribute { get; set; }

        public Attribute PrototypeAttribute { get; set; }

        /// <summary>
        /// True while the row shows the prototype's value, the object having none of its own.
        /// </summary>
        public bool UsesPrototype { get; set; }

        public IList<AttributeGridItem> ChildAttributes
        {
            get { return m_childAttributes; }
        }

        /// <summary>
        /// The editor and type label the grid placed on this item's row.
        /// </summary>
        public IList<UIElement> GridRowElements
        {
            get { return m_gridRowElements; }
        }

        /// <summary>
        /// The name the grid finds a row by: the attribute's name, or its id when it has none.
        /// </summary>
        public string AttributeName
        {
            get
            {
                var attribute = SourceAttribute ?? PrototypeAttribute;
                if (attribute == null)
                {
                    return NameOverride;
                }
                return String.IsNullOrEmpty(attribute.Name) ? attribute.Id : attribute.Name;
            }
        }

        public bool IsExpanded
        {
            get { return s_expandedNames.Contains(NameOverride ?? AttributeName); }
            set
            {
                if (value)
                {
                    s_expandedNames.Add(NameOverride ?? AttributeName);
                }
                else
                {
                    s_expandedNames.Remove(NameOverride ?? AttributeName);
                }
            }
        }

        #endregion

        /// <summary>
        /// Binds the item to the object's attribute and the prototype's (either may be null) and
        /// builds its children from the keys of both lists, the prototype's first.
        /// </summary>
        public void InitGridItem(Attribute attr, Attribute prototype, int level, AttributeGrid grid, AttributeGridItem parent)
        {
            SourceAttribute = attr;
            PrototypeAttribute = prototype;
            UsesPrototype = attr == null;
            DataContext = attr ?? prototype;
            TreeLevel = level;
            ParentGridItem = parent;
            m_grid = grid;

            m_childAttributes.Clear();
            var list = attr as AttributeList;
            var prototypeList = prototype as AttributeList;
            var keys = new List<string>();
            if (prototypeList != null)
            {
                keys.AddRange(prototypeList.AttributeKeys);
            }
            if (list != null)
            {
                keys.AddRange(list.AttributeKeys.FindAll(key => !keys.Contains(key)));
            }
            foreach (string key in keys)
            {
                var child = new AttributeGridItem();
                child.InitGridItem(list != null ? list.GetAttribute(key) : null, prototypeList != null ? prototypeList.GetAttribute(key) : null, level + 1, grid, this);
                m_childAttributes.Add(child);
            }

            Content = CreateNameCell();
        }

        /// <summary>
        /// Makes an editor ask its grid, before it takes a click, to copy an inherited value onto
        /// the object (the AttributeFocus the grid listens for, as ColorPickerFolded raises it). A
        /// click that made the copy is spent on it, because the grid then rebuilds its rows.
        /// </summary>
        public static Control AskFocusOnClick(Control editor)
        {
            editor.PreviewMouseDown += delegate(object sender, MouseButtonEventArgs e)
            {
                var focusArgs = new RoutedEventArgs(AttributeGrid.AttributeFocus);
                editor.RaiseEvent(focusArgs);
                e.Handled = focusArgs.Handled;
            };
            return editor;
        }

        /// <summary>
        /// A value that is set elsewhere (an image, a sound), shown as text on its row.
        /// </summary>
        public static Control CreateTextDisplay(Attribute attribute)
        {
            var textBox = new TextBox() { IsReadOnly = true };
            textBox.SetBinding(TextBox.TextProperty, new Binding("Text") { Source = attribute, Mode = BindingMode.OneWay });
            return textBox;
        }

        /// <summary>
        /// Indent, the open/close arrow of a list, and the name; an own custom attribute (one with a
        /// name and no prototype) is renamed in place.
        /// </summary>
        private UIElement CreateNameCell()
        {
            var panel = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(TreeLevel * 12, 0, 0, 0) };
            if (m_childAttributes.Count > 0)
            {
                var arrow = new TextBlock() { Text = IsExpanded ? "\u25BC" : "\u25B6", Width = 14, VerticalAlignment = VerticalAlignment.Center };
                arrow.MouseLeftButtonDown += OnArrowMouseDown;
                panel.Children.Add(arrow);
            }

            if (NameOverride == null && SourceAttribute != null && PrototypeAttribute == null && SourceAttribute.Name != null)
            {
                var nameBox = new TextBox() { MinWidth = 80, BorderThickness = new Thickness(0), Background = Brushes.Transparent };
                nameBox.SetBinding(TextBox.TextProperty, new Binding("Name") { Source = SourceAttribute });
                panel.Children.Add(nameBox);
            }
            else
            {
                var attribute = SourceAttribute ?? PrototypeAttribute;
                var name = NameOverride ?? (attribute != null ? attribute.DisplayName : null);
                panel.Children.Add(new TextBlock() { Text = name, VerticalAlignment = VerticalAlignment.Center });
            }
            return panel;
        }

        private void OnArrowMouseDown(object sender, MouseButtonEventArgs e)
        {
            IsExpanded = !IsExpanded;
            ((TextBlock)sender).Text = IsExpanded ? "\u25BC" : "\u25B6";
            m_grid.UpdateGrid();
            e.Handled = true;
        }

        /// <summary>
        /// A click on the name selects the row, as one on its editor or background does.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (m_grid != null)
            {
                m_grid.SetSelectedItem(this);
            }
        }
    }
}
