using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DrataZo.Utility;
using DrataZo.Xaml.Adorners;
using DrataZo.Xaml.CustomControls;

namespace DrataZo.Xaml.Controls
{
    /// <summary>
    /// A receiving tree whose items can be selected several at a time (Ctrl toggles an item, Shift
    /// adds the items between the last selected one and the clicked one under the same parent)
    /// and dragged out, each item carrying its data context.
    /// </summary>
    public abstract class MultiSelectTreeView : ReceiverTreeView
    {
        /// <summary>
        /// A drag starts once the pointer is more than this distance from the press point.
        /// </summary>
        private const double m_threshold = 10.0;

        private readonly ObservableCollection<TreeViewItem> m_selectedItems = new ObservableCollection<TreeViewItem>();

        /// <summary>
        /// Set when the selection has just been rearranged by code: the next Selected event only
        /// adds its item, without applying the Ctrl or Shift gesture.
        /// </summary>
        protected bool m_forceRemove = false;

        private TreeViewItem m_dragSource;
        private Point m_start;

        protected MultiSelectTreeView()
        {
            PreviewMouseLeftButtonDown += TreeView_PreviewMouseLeftButtonDown;
            PreviewMouseMove += TreeView_PreviewMouseMove;
            PreviewMouseLeftButtonUp += (sender, e) => m_dragSource = null;
        }

        /// <summary>
        /// The selected containers, in the order they were selected.
        /// </summary>
        public ObservableCollection<TreeViewItem> SelectedItems
        {
            get { return m_selectedItems; }
        }

        /// <summary>
        /// With several items selected, a drag carries the list of their data contexts instead of
        /// the pressed item's.
        /// </summary>
        public bool IsMultiItemDragEnabled { get; set; }

        /// <summary>
        /// Wired to TreeViewItem.Selected in the XAML.
        /// </summary>
        protected virtual void TreeViewSelected(object sender, RoutedEventArgs e)
        {
            var item = e.OriginalSource as TreeViewItem;
            if (item == null)
                return;

            if (m_forceRemove)
            {
                m_forceRemove = false;
                AddSelectedItem(item);
            }
            else if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                if (m_selectedItems.Contains(item))
                    RemoveSelectedItem(item);
                else
                    AddSelectedItem(item);
            }
            else if (Keyboard.Modifiers == ModifierKeys.Shift && m_selectedItems.Count > 0)
            {
                var parent = ItemsControl.ItemsControlFromItemContainer(item);
                var last = m_selectedItems.Last();
                int from = parent.ItemContainerGenerator.IndexFromContainer(last);
                int to = parent.ItemContainerGenerator.IndexFromContainer(item);
                // An anchor under another parent selects only the clicked item.
                if (from < 0)
                    from = to;
                for (int i = Math.Min(from, to); i <= Math.Max(from, to); i++)
                {
                    var container = parent.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                    if (container != null && !m_selectedItems.Contains(container))
                        AddSelectedItem(container);
                }
            }
            else
            {
                ClearItems();
                AddSelectedItem(item);
            }
        }

        public void RemoveSelectedItem(TreeViewItem item)
        {
            if (m_selectedItems.Remove(item))
                item.ClearValue(BackgroundProperty);
        }

        public void ClearItems()
        {
            foreach (var item in m_selectedItems.ToList())
                RemoveSelectedItem(item);
        }

        private void AddSelectedItem(TreeViewItem item)
        {
            item.Background = SystemColors.HighlightBrush;
            m_selectedItems.Add(item);
        }

        private void TreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Presses on the expander, scroll bars or a text being edited start no drag.
            var source = e.OriginalSource as DependencyObject;
            if (source.GetVisualParent<ToggleButton>() != null || source.GetVisualParent<ScrollBar>() != null
                || source.GetVisualParent<TextBox>() != null)
            {
                m_dragSource = null;
                return;
            }

            m_dragSource = source.GetVisualParent<TreeViewItem>();
            m_start = this.CorrectGetPosition();
        }

        private void TreeView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (m_dragSource == null || e.LeftButton != MouseButtonState.Pressed)
                return;

            Point position = this.CorrectGetPosition();
            if (Math.Sqrt(Math.Pow(position.X - m_start.X, 2) + Math.Pow(position.Y - m_start.Y, 2)) > m_threshold)
            {
                var source = m_dragSource;
                m_dragSource = null;
                BeginDrag(source);
            }
        }

        private void BeginDrag(TreeViewItem source)
        {
            object data = source.DataContext;
            if (IsMultiItemDragEnabled && m_selectedItems.Count > 1)
                data = m_selectedItems.Select(item => item.DataContext).ToList();
            if (data == null)
                return;

            var adorner = new AdornerWindow { DataContext = data };
            adorner.Show();

            // Device pixels are scaled back to the units the adorner window uses (96 per inch).
            var matrix = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            double dpix = matrix.M11 * 96.0;
            double dpiy = matrix.M22 * 96.0;
            GiveFeedbackEventHandler feedbackHandler = (x, y) =>
            {
                Point mousepos = CorrectMouseMethods.CorrectGetPosition();
                adorner.SetPosition(mousepos.X * (96 / dpix), mousepos.Y * (96 / dpiy));
            };

            DragDrop.AddGiveFeedbackHandler(source, feedbackHandler);
            try
            {
                DragDrop.DoDragDrop(source, data, DragDropEffects.All);
            }
            catch (Exception ex)
            {
                Console.WriteLine("DragDrop exception: {0}", ex);
            }
            DragDrop.RemoveGiveFeedbackHandler(source, feedbackHandler);
            adorner.Detach();
        }
    }
}
