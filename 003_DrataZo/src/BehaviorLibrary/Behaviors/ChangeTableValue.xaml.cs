/*
 * A WPF user control that edits a behavior's table columns, showing one ColumnChanger row per
 * column in AddColumnPanel. When loaded with a BehaviorViewModel as its DataContext, it makes sure
 * the behavior has a "tableExpression" attribute. It then builds rows for the existing columns, or
 * adds one new column when there are none. Plus and minus buttons on a row insert or remove a row
 * and the matching behavior column, and renumber the other rows. Selection and value edits on a
 * row are copied into the behavior's matching column attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using DrataZo.GameObjects.Attributes;
using System.Windows;
using DrataZo.Xaml.ViewModel;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    public partial class ChangeTableValue : UserControl
    {
        /// <summary>
        /// Rows in the same order as AddColumnPanel's children; each row's ColumnIndex is kept
        /// equal to its position here by the insert and remove methods.
        /// </summary>
        List<ColumnChanger> mColumnChangers;

        public ChangeTableValue()
        {
            InitializeComponent();

            mColumnChangers = new List<ColumnChanger>();

        }

        public void OnLoad(Object sender, RoutedEventArgs e)
        {
            BehaviorViewModel lBehaviorView = this.DataContext as BehaviorViewModel;
            TextAttribute tableExpression;

            // Loaded comes again each time the view is shown; its rows are made only once.
            if (lBehaviorView == null || lBehaviorView.Behavior == null || mColumnChangers.Count > 0)
            {
                return;
            }

            // The indexer is expected to give null for a missing id; in that case an empty
            // "tableExpression" text attribute is added to the behavior.
            if (lBehaviorView != null &&
                lBehaviorView.Behavior != null &&
                lBehaviorView.Behavior.Attributes["tableExpression"] == null)
            {
                tableExpression = new TextAttribute();
                tableExpression.Id = "tableExpression";
                tableExpression.Text = "";
                lBehaviorView.Behavior.Attributes.Add(tableExpression);
            }

            int count = lBehaviorView.Behavior.GetTableColumnCount();

            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    TableColumnAttribute attribute = lBehaviorView.Behavior.GetTableColumn(i);

                    if (attribute != null)
                    {
                        AddColumnLine(attribute, i);
                        // With 3 columns every row's minus is enabled; with 1 column its only row
                        // gets false, so the last column cannot be removed.
                        mColumnChangers[i].MinusEnabled = count > 1;
                    }
                }
            }
            else
            {
                // An empty table still shows one row, and that row's column is added to the
                // behaviour. Showing the view logs no undo step, as in ChangeRow.
                using (DrataZo.Undo.UndoManager.IgnoreChanges())
                {
                    AddColumnLine(0);
                }
                mColumnChangers[0].MinusEnabled = false;
            }
        }

        /// <summary>
        /// Wraps a column the behavior already has and does not add it to the behavior again.
        /// Inserting at index 1 among rows 0,1,2 gives the new row 1, and the old rows 1 and 2 are
        /// renumbered to 2 and 3.
        /// </summary>
        private void AddColumnLine(TableColumnAttribute attribute, int index)
        {
            ColumnChanger lColumn = new ColumnChanger(attribute);
            lColumn.DataContext = this.DataContext;
            lColumn.ColumnIndex = index;
            lColumn.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Column_PropertyChanged);
            lColumn.PlusButtonClicked += new RoutedEventHandler(Column_PlusButtonClicked);
            lColumn.MinusButtonClicked += new RoutedEventHandler(Column_MinusButtonClicked);

            AddColumnPanel.Children.Insert(index, lColumn);

            mColumnChangers.Insert(index, lColumn);

            for (int i = index + 1; i < mColumnChangers.Count(); i++)
            {
                mColumnChangers[i].ColumnIndex = mColumnChangers[i].ColumnIndex + 1;
            }

        }

        /// <summary>
        /// Unlike the other overload, this creates a row with its own new column attribute and also
        /// adds that attribute to the behavior at the same index, so the view and the behavior stay
        /// in step.
        /// </summary>
        private void AddColumnLine(int index)
        {
            ColumnChanger lColumn = new ColumnChanger();
            lColumn.DataContext = this.DataContext;
            lColumn.ColumnIndex = index;
            lColumn.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Column_PropertyChanged);
            lColumn.PlusButtonClicked += new RoutedEventHandler(Column_PlusButtonClicked);
            lColumn.MinusButtonClicked += new RoutedEventHandler(Column_MinusButtonClicked);
            
            // Make sure the minus button is enabled.
            lColumn.MinusEnabled = true;

            AddColumnPanel.Children.Insert(index, lColumn);

            mColumnChangers.Insert(index, lColumn);

            for (int i = index + 1; i < mColumnChangers.Count(); i++)
            {
                mColumnChangers[i].ColumnIndex = mColumnChangers[i].ColumnIndex + 1;
            }

            BehaviorViewModel lBehaviorView = this.DataContext as BehaviorViewModel;
            
            if (lBehaviorView != null && lBehaviorView.Behavior != null)
            {
                lBehaviorView.Behavior.AddTableColumn(lColumn.ColumnAttribute, index);
            }
        }

        /// <summary>
        /// Refuses to remove the only row, so at least one column is kept.
        /// </summary>
        private void RemoveColumnLine(ColumnChanger column)
        {
            if (mColumnChangers.Count <= 1)
            {
                return;
            }

            AddColumnPanel.Children.Remove(column);
            mColumnChangers.Remove(column);

            // After removal, the rows that followed the removed one have shifted down to its
            // index. Removing index 1 of 4 turns the old rows 2 and 3 into 1 and 2.
            for (int i = column.ColumnIndex; i < mColumnChangers.Count(); i++)
            {
                mColumnChangers[i].ColumnIndex = mColumnChangers[i].ColumnIndex - 1;
            }

            BehaviorViewModel lBehaviorView = this.DataContext as BehaviorViewModel;

            if (lBehaviorView != null && lBehaviorView.Behavior != null)
            {
                lBehaviorView.Behavior.DeleteTableColumn(column.ColumnAttribute);
            }

            // The row left alone is locked again, reversing what Column_PlusButtonClicked enables.
            if (mColumnChangers.Count() == 1)
            {
                mColumnChangers[0].MinusEnabled = false;
            }
        }

        public ColumnChanger[] ColumnChangers
        {
            // ToArray returns a copy, so callers cannot change the internal list.
            get { return mColumnChangers.ToArray(); }
        }

        private void Column_PlusButtonClicked(Object sender, RoutedEventArgs e)
        {
            ColumnChanger lColumn = sender as ColumnChanger;
            if (lColumn == null)
            {
                return;
            }

            // The new row goes directly after the clicked one.
            AddColumnLine(lColumn.ColumnIndex + 1);

            if (mColumnChangers.Count() > 1)
            {
                // Only row 0 can be disabled here, because a single remaining row always sits at
                // index 0, so enabling it is enough.
                mColumnChangers[0].MinusEnabled = true;
            }
        }

        private void Column_MinusButtonClicked(Object sender, RoutedEventArgs e)
        {
            ColumnChanger lColumn = sender as ColumnChanger;
            if (lColumn == null)
            {
                return;
            }

            RemoveColumnLine(lColumn);
        }

        /// <summary>
        /// Forwards row edits to the behavior. The row's ColumnAttribute is used to look up the
        /// behavior's stored column. Only "Selection" and "Value" are handled, and the `as` casts
        /// store null when the row's value is not a TextAttribute.
        /// </summary>
        private void Column_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ColumnChanger lColumn = sender as ColumnChanger;
            if (lColumn == null)
            {
                return;
            }

            BehaviorViewModel lBehaviorView = this.DataContext as BehaviorViewModel;
            if (lBehaviorView == null)
            {
                return;
            }

            TableColumnAttribute lColumnAttr = lBehaviorView.Behavior.GetTableColumn(lColumn.ColumnAttribute);
            if (lColumnAttr == null)
            {
                return;
            }

            if ( e.PropertyName.CompareTo("Selection") == 0)
            {
                lColumnAttr.ColumnSelection = lColumn.ColumnSelection as TextAttribute;
            }
            else if (e.PropertyName.CompareTo("Value") == 0)
            {
                lColumnAttr.ColumnValue = lColumn.ColumnValue as TextAttribute;
            }
        }
    }
}
