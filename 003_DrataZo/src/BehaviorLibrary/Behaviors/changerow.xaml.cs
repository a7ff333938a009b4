/*
 * A WPF control that edits a change-row behavior. It lists writable, user-facing tables in a combo
 * box, stores the chosen table's id in the behavior's "tableID" attribute, and keeps one
 * ColumnChanger line per table column of the behavior. On load it subscribes to the project's
 * table collection and rebuilds the list whenever that collection changes. Choosing a table adds
 * lines for behavior columns not yet shown, or one new column if there are none. Plus and minus
 * buttons insert or remove a line together with its behavior column, and edits on a line are
 * copied into the matching behavior column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;
using System.Collections.ObjectModel;

using DrataZo.Tables;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Behaviors;
using DrataZo.GameObjects.Attributes;

// Change Row
namespace DrataZo.BehaviorLibrary.Behaviors
{
    public partial class ChangeRow : UserControl
    {
        /// <summary>
        /// Lines in display order; they are always inserted and removed together with
        /// AddColumnPanel.Children, so list position matches panel position.
        /// </summary>
        private List<ColumnChanger> mColumnChangers;
        /// <summary>
        /// The table that matched the name on the last selection change.
        /// </summary>
        private TableWrapper mCurrentTable;

        public ChangeRow()
        {
            InitializeComponent();
            mColumnChangers = new List<ColumnChanger>();
        }

        public void OnLoad(object sender, RoutedEventArgs e) {
			ProjectManager.Instance.Game.Tables.PropertyChanged += Tables_PropertyChanged;
			RefreshTableList();
        }

        // PropertyChangedEventHandler
		void Tables_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshTableList();
        }


        void RefreshTableList() {
			// Populate the list with the appropriate tables and figure out the index of the 
			// currently selected table.
			ObservableCollection<string> tables = new ObservableCollection<string>();
			// Position of the behavior's table within the filtered list; it stays -1 if no listed
			// table has that id.
			int index = -1;
			string behaviorTableId = null;

			// When we add a change row behavior, the id has not been set yet, so we need to
			// initialize it to the first table in the list.
			var viewModel = DataContext as Xaml.ViewModel.BehaviorViewModel;
			if( viewModel != null && viewModel.Behavior != null )
			{
				var tableIdAttribute = viewModel.Behavior.Attributes["tableID"];
				// Empty text is treated like a missing attribute, which leaves behaviorTableId
				// null so the first table is chosen below.
				if (tableIdAttribute != null && !string.IsNullOrEmpty(tableIdAttribute.Text))
				{
					behaviorTableId = tableIdAttribute.Text;
				}
			}

			foreach (TableWrapper table in ProjectManager.Instance.Game.Tables) {
				// Only tables with both flags are listed, so positions here differ from positions
				// in Game.Tables, and index must be taken from the filtered list.
				if (
					table.HasFlag(TableFlags.TABLE_WRITABLE) &&
					table.HasFlag(TableFlags.TABLE_USER_FACING)) {
						tables.Add(table.TableName());
				
						// For example, if the matching table is the third one added, Count is 3
						// and index becomes 2.
						if (behaviorTableId != null && (table.Id.CompareTo(behaviorTableId) == 0)){
							index = tables.Count() - 1;
						}
				}
			}

			// Set the combox box items
            mTable.ItemsSource = tables;

            // If there isn't already a selection, pick one.
            if (mTable.SelectedIndex < 0)
            {
				// Setting SelectedIndex fires Table_SelectionChanged, which may write tableID;
				// ignoring changes keeps this initial selection out of undo history.
				using(DrataZo.Undo.UndoManager.IgnoreChanges())
				{
					// Set the index to the table id that the behavior currently uses.
					if(index >= 0)
					{
						mTable.SelectedIndex = index;
					}
					else
					{
						// With no matching id, the first listed table is used, and the selection
						// handler then writes its id into the behavior.
						mTable.SelectedIndex = 0;
					}
				} // Using ignore changes.
            }

            mTable.IsEditable = false;
            mTable.IsReadOnly = true;

            // If no table qualifies, the selection area is hidden and the no-table message is
            // shown instead.
            if (tables.Count() == 0)
            {
                SelectionGrid.Visibility = Visibility.Collapsed;
                NoTableGrid.Visibility = Visibility.Visible;
            }
            else
            {
                SelectionGrid.Visibility = Visibility.Visible;
                NoTableGrid.Visibility = Visibility.Collapsed;
            }
        }

        // SelectionChangedEventHandler
        void Table_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
			using(DrataZo.Undo.UndoManager.IgnoreChanges())
			{
				var viewModel = DataContext as Xaml.ViewModel.BehaviorViewModel;
				// A cleared selection brings no added item and changes nothing.
				if (e.AddedItems != null && e.AddedItems.Count > 0 && e.AddedItems[0] != null && viewModel != null && viewModel.Behavior != null)
				{
					string tableName = e.AddedItems[0] as string;

					foreach (TableWrapper table in ProjectManager.Instance.Game.Tables)
					{
						// Tables are matched by display name, so if two tables share a name, the
						// first one in Game.Tables wins.
						if (tableName.Equals(table.TableName()))
						{
							mCurrentTable = table;

							// Set the table id after we know the id.
							if (viewModel.Behavior.Attributes["tableID"] != null && (table.Id != viewModel.Behavior.Attributes["tableID"].Text))
							{
								// The attribute is only written when the id actually differs.
								viewModel.Behavior.Attributes["tableID"].Text = table.Id;
							}

							// Create a new column if there is nothing yet, otherwise add lines for the missing columns.
							int count = viewModel.Behavior.GetTableColumnCount();
							int localCount = mColumnChangers.Count();

							if (count == 0 && localCount == 0)
							{
								// This overload also adds a new column to the behavior, so a fresh
								// behavior starts with one column.
								AddColumnLine(0);
							}
							else if(count > localCount)
							{
								for (int i = localCount; i < count; ++i)
								{
									TableColumnAttribute attribute = viewModel.Behavior.GetTableColumn(i);
									if (attribute != null)
									{
										// Null columns get no line.
										AddColumnLine(attribute, i);
									}
								}
							}

							// Don't show the minus button if there is one item.
							if (mColumnChangers.Count() == 1)
							{
								// Disabling minus on a single line ensures at least one line
								// always remains.
								mColumnChangers[0].MinusEnabled = false;
							}
							break;

						}
					}
				}
			}// Ignore changes.
        }

		/// <summary>
		/// Wraps a column the behavior already has, so unlike the other overload it does not notify
		/// the behavior or shift later lines.
		/// </summary>
		void AddColumnLine(TableColumnAttribute attribute, int index)
		{
			var column = new ColumnChanger(attribute);
            column.DataContext = DataContext;
            column.ColumnIndex = index;
            column.PropertyChanged += Column_PropertyChanged;
            column.PlusButtonClicked += Column_PlusButtonClicked;
            column.MinusButtonClicked += Column_MinusButtonClicked;
            AddColumnPanel.Children.Insert(index, column);
			mColumnChangers.Insert(index, column);
		}

        void AddColumnLine(int atIndex)
        {
            ColumnChanger column = new ColumnChanger();
            column.DataContext = DataContext;
            column.ColumnIndex = atIndex;
            column.PropertyChanged += Column_PropertyChanged;
            column.PlusButtonClicked += Column_PlusButtonClicked;
            column.MinusButtonClicked += Column_MinusButtonClicked;
            column.MinusEnabled = true;
            AddColumnPanel.Children.Insert(atIndex, column);
            mColumnChangers.Insert(atIndex, column);

            // The lines after the new one move down one place, as in the behavior.
            for (int i = atIndex + 1; i < mColumnChangers.Count(); i++)
            {
                mColumnChangers[i].ColumnIndex = mColumnChangers[i].ColumnIndex + 1;
            }

            // Notify the behavior.
            var viewModel = DataContext as Xaml.ViewModel.BehaviorViewModel;
            if (viewModel == null || viewModel.Behavior == null)
            {
                return;
            }
            // The behavior gets the same index, so line indexes and column positions stay aligned.
            viewModel.Behavior.AddTableColumn(column.ColumnAttribute, atIndex);
        }

        void RemoveColumnLine(ColumnChanger column)
        {
            AddColumnPanel.Children.Remove(column);
            mColumnChangers.Remove(column);

            // The lines after the removed one move up one place, and the behavior drops its column.
            for (int i = column.ColumnIndex; i < mColumnChangers.Count(); i++)
            {
                mColumnChangers[i].ColumnIndex = mColumnChangers[i].ColumnIndex - 1;
            }
            var viewModel = DataContext as Xaml.ViewModel.BehaviorViewModel;
            if (viewModel != null && viewModel.Behavior != null)
            {
                // The column is deleted by its attribute, not by index.
                viewModel.Behavior.DeleteTableColumn(column.ColumnAttribute);
            }
            if (mColumnChangers.Count() == 1)
            {
                // A single remaining line loses its minus button.
                mColumnChangers[0].MinusEnabled = false;
            }
        }

        // RoutedEventHandler
        void Column_PlusButtonClicked(object sender, RoutedEventArgs e)
        {
            ColumnChanger column = sender as ColumnChanger;
            if (column == null)
            {
                return;
            }

            // The new line goes directly below the clicked one.
            AddColumnLine(column.ColumnIndex + 1);
            
            // If there's more than one line, they should be able to delete the first one.
            if (mColumnChangers.Count() > 1)
            {
                // The first line may have had minus disabled while it was the only line.
                mColumnChangers[0].MinusEnabled = true;
            }
        }

        // RoutedEventHandler
        void Column_MinusButtonClicked(object sender, RoutedEventArgs e)
        {
            ColumnChanger column = sender as ColumnChanger;
            if (column == null)
            {
                return;
            }
            RemoveColumnLine(column);
        }

        // PropertyChangedEventHandler
        void Column_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ColumnChanger column = sender as ColumnChanger;
            if (column == null)
            {
                return;
            }

            var viewModel = DataContext as Xaml.ViewModel.BehaviorViewModel;
            if (viewModel == null)
            {
                return;
            }
            // The behavior's column is looked up by the line's attribute; changes on lines with no
            // such column are dropped.
            TableColumnAttribute tableColumnAttribute = viewModel.Behavior.GetTableColumn(column.ColumnAttribute);
            if (tableColumnAttribute == null)
            {
                return;
            }
            // Only "Selection" and "Value" are copied; the cast gives null when the line's value
            // is not a TextAttribute.
            if (e.PropertyName.CompareTo("Selection") == 0)
            {
                tableColumnAttribute.ColumnSelection = column.ColumnSelection as GameObjects.Attributes.TextAttribute;
            }
            else if (e.PropertyName.CompareTo("Value") == 0)
            {
                tableColumnAttribute.ColumnValue = column.ColumnValue as GameObjects.Attributes.TextAttribute;
            }
        }

		public ColumnChanger[] ColumnChangers
		{
			// Returns a copy, so callers cannot reorder or change the internal list.
			get { return mColumnChangers.ToArray(); }
		}
    }
}
