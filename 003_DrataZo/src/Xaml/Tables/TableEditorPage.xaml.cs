/*
 * Edits one table in a WPF page by building a TableViewModel from the main page's current table
 * and binding it as the page's data context. Two size boxes route through CommitRowChanges and
 * CommitColumnChanges, which clamp the typed count, ask before dropping occupied rows or columns,
 * and then either push the value to the bound view model or restore it. Context menus insert and
 * remove rows and columns, header controls rename titles and change column types, and cell edits
 * are validated before being written. After each structural change, RefreshTable resets the grid's
 * data context so columns and row headers are rebuilt by OnAutoGeneratingColumn and OnLoadingRow.
 * The table's fixed-width, fixed-height and fixed-framework flags decide which of these edits are
 * offered.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Data;
using System.Windows.Input;
using Microsoft.Win32;
using DrataZo.Tables;
using DrataZo.Undo;
using DrataZo.Utility;
using TableWrapper = DrataZo.Tables.TableWrapper;
using DrataZo.Xaml.ViewModel;

namespace DrataZo.Xaml.Tables
{
	public partial class TableEditorPage: Page,
		INotifyPropertyChanged
	{
		/// <summary>
		/// Stays null when the page is created with no current table; SetTable then disables the
		/// whole page instead of building a view model.
		/// </summary>
		private TableViewModel m_tableViewModel;

		public TableEditorPage()
		{
			// Must run before SetTable, which reads the named RowBox and ColumnBox controls
			// created here.
			InitializeComponent();

			SetTable(MainPage.Instance.CurrentTable);

		}

		/// <summary>
		/// True only when a view model exists and the table's fixed-width flag is clear. Nothing
		/// raises PropertyChanged for it, so a binding reads it once per evaluation.
		/// </summary>
		public bool CanEditColumns
		{
			get
			{
				bool isEditable = false;
				if(m_tableViewModel != null && !m_tableViewModel.HasFlag( TableFlags.TABLE_FIXED_WIDTH ) )
				{
					isEditable = true;
				}
				return isEditable;
			}
		}

		/// <summary>
		/// With a fixed height, the box is reloaded from its source so a typed value is discarded.
		/// Otherwise the count is clamped to 1..MAX_ROWS and, when shrinking, rows from the new
		/// count up are scanned for data. For example, with 5 rows and 3 typed, rows 3 and 4 are
		/// checked and any data there triggers a confirmation. OK or no data pushes the box value
		/// to the view model through UpdateSource. Cancel reloads the box with UpdateTarget, so the
		/// box and the model never disagree after this returns.
		/// </summary>
		private void CommitRowChanges()
		{
			if ( (m_tableViewModel.TableWrapper.Flags() & (uint)TableFlags.TABLE_FIXED_HEIGHT) != 0 )
			{
				RowBox.GetBindingExpression( DrataZo.Xaml.Controls.TableSizeControl.IntegerValueProperty ).UpdateTarget();
				return;
			}
			
			int rows = RowBox.IntegerValue;
			
			// Comparing before clamping means an unchanged count leaves the binding untouched, so
			// committing twice (Return and then focus loss) does the work only once.
			if ( rows == m_tableViewModel.NumberOfRows )
			{
				return;
			}

			// Out-of-range values are written back into the box before any push. Values above the
			// limit become the limit, and zero or negative become 1.
			if ( rows > (int)TableLimits.MAX_ROWS )
			{
				RowBox.IntegerValue = rows = (int)TableLimits.MAX_ROWS;
			}
			else if ( rows <= 0 )
			{
				RowBox.IntegerValue = rows = 1;
			}
			
			if( rows > 0 && rows < m_tableViewModel.NumberOfRows )
			{
				bool plsAsk = false;
				// Stops at the first occupied row; one is enough to require confirmation.
				for( int i = rows; i < m_tableViewModel.NumberOfRows; ++i )
				{
					if( m_tableViewModel.RowOccupied( i ) )
					{
						plsAsk = true;
						break;
					}
				}
				
				if ( plsAsk )
				{
					string message = "Removing rows may cause deletion of data.  Would you like to proceed?".ToLocalizedString();
					// Cancel is the default result, so dismissing the box keeps the rows.
					MessageBoxResult result = MessageBox.Show( message, "Confirm Delete".ToLocalizedString(), MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel );
					if ( result == MessageBoxResult.OK )
					{
						RowBox.GetBindingExpression(DrataZo.Xaml.Controls.TableSizeControl.IntegerValueProperty).UpdateSource();
					}
					else
					{
						RowBox.GetBindingExpression(DrataZo.Xaml.Controls.TableSizeControl.IntegerValueProperty).UpdateTarget();
					}
				}
				else
				{
					RowBox.GetBindingExpression(DrataZo.Xaml.Controls.TableSizeControl.IntegerValueProperty).UpdateSource();
				}
			}
			else
			{
				// Growing the table cannot lose data, so the new count is pushed without asking.
				RowBox.GetBindingExpression(DrataZo.Xaml.Controls.TableSizeControl.IntegerValueProperty).UpdateSource();
			}
			
		}

		/// <summary>
		/// Same steps as CommitRowChanges, using the fixed-width flag, MAX_COLS and ColumnOccupied.
		/// </summary>
		private void CommitColumnChanges()
		{
			if ( (m_tableViewModel.TableWrapper.Flags() & (uint)TableFlags.TABLE_FIXED_WIDTH) != 0 )
			{
				ColumnBox.GetBindingExpression( DrataZo.Xaml.Controls.TableSizeControl.IntegerValueProperty ).UpdateTarget();
				return;
			}
			
			int columns = ColumnBox.IntegerValue;
			
			if ( columns == m_tableViewModel.NumberOfColumns )
			{
				return;
			}
			if ( columns > (int)TableLimits.MAX_COLS )
			{
				ColumnBox.IntegerValue = columns = (int)TableLimits.MAX_COLS;
			}
			else if ( columns <= 0 )
			{
				ColumnBox.IntegerValue = columns = 1;
			}

			if( columns > 0 && columns < m_tableViewModel.NumberOfColumns )
			{
				bool plsAsk = false;
				for( int i = columns; i < m_tableViewModel.NumberOfColumns; ++i )
				{
					if( m_tableViewModel.ColumnOccupied( i ) )
					{
						plsAsk = true;
						break;
					}
				}
				
				if ( plsAsk )
				{
					string message = "Removing columns may cause deletion of data.  Would you like to proceed?".ToLocalizedString();
					MessageBoxResult result = MessageBox.Show( message, "Confirm Delete".ToLocalizedString(), MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel );
					if ( result == MessageBoxResult.OK )
					{
						ColumnBox.GetBindingExpression(DrataZo.Xaml.Controls.TableSizeControl.IntegerValueProperty).UpdateSource();
					}
					else
					{
						ColumnBox.GetBindingExpression(DrataZo.Xaml.Controls.TableSizeControl.IntegerValueProperty).UpdateTarget();
					}
				}
				else
				{
					ColumnBox.GetBindingExpression(DrataZo.Xaml.Controls.TableSizeControl.IntegerValueProperty).UpdateSource();
				}
			}
			else
			{
				ColumnBox.GetBindingExpression(DrataZo.Xaml.Controls.TableSizeControl.IntegerValueProperty).UpdateSource();
			}
		}

		/// <summary>
		/// Only when the page is initialized does it get the view model as its DataContext and
		/// subscribe to size changes. Without that subscription, resizes through the boxes would
		/// not refresh the grid.
		/// </summary>
		private void SetTable( DrataZo.Tables.TableWrapper table )
		{
			// With no table selected there is nothing to edit.
			if ( table == null )
			{
				IsEnabled = false;
				return;
			}

			// Brackets only the view model construction under the "TableInit" label; End must
			// follow the matching Start.
			MemoryCapture.Instance.Start( "TableInit" );

			m_tableViewModel = new TableViewModel(table);
			if( IsInitialized )
			{
				this.DataContext = m_tableViewModel;
				m_tableViewModel.PropertyChanged += ViewModelPropertyChanged;
			}
			
			MemoryCapture.Instance.End();

			// A table already beyond either limit disables both boxes, so the clamping in the
			// Commit methods can never shrink it. A fixed flag disables its own box whatever the
			// size.
			bool isTableSmall = table.ColumnCount <= (int)TableLimits.MAX_COLS && table.RowCount <= (int)TableLimits.MAX_ROWS;
			ColumnBox.IsEnabled = ( (m_tableViewModel.TableWrapper.Flags() & (uint)TableFlags.TABLE_FIXED_WIDTH) != 0 ) ? false : isTableSmall;
			RowBox.IsEnabled = ( (m_tableViewModel.TableWrapper.Flags() & (uint)TableFlags.TABLE_FIXED_HEIGHT) != 0 ) ? false : isTableSmall;
		}

		/// <summary>
		/// Resizes pushed by the size boxes arrive here as property changes. The grid is rebuilt
		/// and box enablement is recomputed from the new counts, using the same rule as SetTable.
		/// </summary>
		private void ViewModelPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if ( e.PropertyName == "NumberOfColumns" || e.PropertyName == "NumberOfRows" )
			{
				RefreshTable();

				bool isTableSmall = m_tableViewModel.NumberOfColumns <= (int)TableLimits.MAX_COLS && m_tableViewModel.NumberOfRows <= (int)TableLimits.MAX_ROWS;
				ColumnBox.IsEnabled = ( (m_tableViewModel.TableWrapper.Flags() & (uint)TableFlags.TABLE_FIXED_WIDTH) != 0 ) ? false : isTableSmall;
				RowBox.IsEnabled = ( (m_tableViewModel.TableWrapper.Flags() & (uint)TableFlags.TABLE_FIXED_HEIGHT) != 0 ) ? false : isTableSmall;
			}
		}

		/// <summary>
		/// Uses the first selected cell's displayed column position; returns -1 with no selection.
		/// </summary>
		public int SelectedColumn()
		{
			if( TableGrid.SelectedCells.Count > 0 )
				return TableGrid.SelectedCells [ 0 ].Column.DisplayIndex;
			
			return -1;
		}

		/// <summary>
		/// Row position of the first selected cell's item within the grid's items; -1 with no
		/// selection.
		/// </summary>
		public int SelectedRow()
		{
			 if( TableGrid.SelectedCells.Count > 0)
				return TableGrid.Items.IndexOf( TableGrid.SelectedCells [ 0 ].Item );
			
			return -1;
		}

		/// <summary>
		/// The cell's content element is hosted directly in its DataGridCell, so its Parent is the
		/// cell. Returns null for an invalid info or when no content is generated for that item.
		/// </summary>
		public static DataGridCell GetCell( DataGridCellInfo dataGridCellInfo )
		{
			if ( !dataGridCellInfo.IsValid )
				return null;
			
			var cellContent = dataGridCellInfo.Column.GetCellContent( dataGridCellInfo.Item );
			if ( cellContent != null )
				return (DataGridCell) cellContent.Parent;
			else
				return null;
		}

		/// <summary>
		/// Reads the cell's non-public RowDataItem property through reflection and finds that
		/// item's index among the owning grid's items.
		/// </summary>
		public static int GetRowIndex( DataGridCell dataGridCell )
		{
			var propertyInfo = dataGridCell.GetType().GetProperty( "RowDataItem", 
				System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance );
			DataGrid dataGrid = GetDataGridFromChild( dataGridCell );
			return dataGrid.Items.IndexOf( propertyInfo.GetValue( dataGridCell, null ) );
		}

		/// <summary>
		/// Walks up the visual tree recursively until a DataGrid parent is found. Reaching the root
		/// without one throws.
		/// </summary>
		public static DataGrid GetDataGridFromChild( DependencyObject dataGridPart )
		{
			if ( System.Windows.Media.VisualTreeHelper.GetParent( dataGridPart ) == null )
				throw new NullReferenceException( "Control is null." );
			if ( System.Windows.Media.VisualTreeHelper.GetParent( dataGridPart ) is DataGrid )
				return (DataGrid) System.Windows.Media.VisualTreeHelper.GetParent( dataGridPart );
			else
				return GetDataGridFromChild( System.Windows.Media.VisualTreeHelper.GetParent( dataGridPart ) );
		}

		/// <summary>
		/// Inserts at the selected index so the new row lands above it. PlusClick disables this
		/// item without a selection, which keeps -1 from reaching here through the menu.
		/// </summary>
		private void OnInsertRowAbove(object sender, System.Windows.RoutedEventArgs e)
		{
			int row = SelectedRow();
			m_tableViewModel.InsertRow(row);
			RefreshTable();
		}

		/// <summary>
		/// Inserting at the index after the selection places the new row below it.
		/// </summary>
		private void OnInsertRowBelow(object sender, System.Windows.RoutedEventArgs e)
		{
			int row = SelectedRow();
			m_tableViewModel.InsertRow(row+1);
			RefreshTable();
		}

		private void OnInsertColumnAfter(object sender, System.Windows.RoutedEventArgs e)
		{
			int column = SelectedColumn();
			m_tableViewModel.InsertColumn(column+1);
			RefreshTable();
		}

		private void OnInsertColumnBefore(object sender, System.Windows.RoutedEventArgs e)
		{
			int column = SelectedColumn();
			m_tableViewModel.InsertColumn(column);
			RefreshTable();
		}

		/// <summary>
		/// Asks only when the selected row holds data; a No answer leaves the table unchanged.
		/// </summary>
		private void OnRemoveRow(object sender, System.Windows.RoutedEventArgs e)
		{
			// Confirm removal of occupied rows
			if ( m_tableViewModel.RowOccupied( SelectedRow() ) )
			{
				var result = MessageBox.Show( "There is data is this row, are you sure you want to delete it?".ToLocalizedString(), "Delete Row".ToLocalizedString(), MessageBoxButton.YesNo, MessageBoxImage.Question );
				if ( result == MessageBoxResult.No )
					return;
			}
			
			m_tableViewModel.RemoveRow( SelectedRow() );
			RefreshTable();
		}

		private void OnRemoveColumn(object sender, System.Windows.RoutedEventArgs e)
		{
			// Confirm removal of occupied columns
			if ( m_tableViewModel.ColumnOccupied( SelectedColumn() ) )
			{
				var result = MessageBox.Show( "There is data is this column, are you sure you want to delete it?".ToLocalizedString(), "Delete Column".ToLocalizedString(), MessageBoxButton.YesNo, MessageBoxImage.Question );
				if ( result == MessageBoxResult.No )
					return;
			}
			
			m_tableViewModel.RemoveColumn( SelectedColumn() );
			RefreshTable();
		}

		/// <summary>
		/// The file is chosen first, then the import options dialog. Import runs only if both were
		/// accepted. The third argument is true exactly when no data type was selected in the
		/// options.
		/// </summary>
		private void OnImport(object sender, System.Windows.RoutedEventArgs e)
		{
			OpenFileDialog csvLoad = new OpenFileDialog();
			csvLoad.Filter = "csv|*.csv";
			
			if ( csvLoad.ShowDialog() == true )
			{
				CsvImport importSettings = new CsvImport();
				importSettings.Owner = Application.Current.MainWindow;
				importSettings.ShowDialog();
				if ( importSettings.ImportClicked )
				{
					m_tableViewModel.ImportCSV( csvLoad.FileName, importSettings.ImportDataType, importSettings.ImportDataType == DrataZo.Tables.ColumnType.CTYPE_NOT_DEFINED, importSettings.ImportRowTitles, importSettings.ImportColumnTitles );
					RefreshTable();
				}
			}
		}
		
		/// <summary>
		/// The reverse order of import: options first, then the target file, and cancelling either
		/// writes nothing.
		/// </summary>
		private void OnExport(object sender, System.Windows.RoutedEventArgs e)
		{
			CsvExport exportSettings = new CsvExport();
			exportSettings.Owner = Application.Current.MainWindow;
			exportSettings.ShowDialog();
			if ( !exportSettings.ExportClicked )
				return;
			
			SaveFileDialog csvSave = new SaveFileDialog();
			csvSave.Filter = "csv|*.csv";
			if ( csvSave.ShowDialog() == true )
			{
				m_tableViewModel.ExportCSV( csvSave.FileName, exportSettings.ExportColumnTypes, exportSettings.ExportColumnTitles, exportSettings.ExportRowTitles );
			}
		}
		
		private void RowBox_LostFocus(object sender, RoutedEventArgs e)
		{
			CommitRowChanges();
		}
		
		private void ColumnBox_LostFocus(object sender, RoutedEventArgs e)
		{
			CommitColumnChanges();
		}
		
		/// <summary>
		/// Return commits immediately. The later focus loss calls the same commit, which returns
		/// early because the count already matches.
		/// </summary>
		private void RowBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				CommitRowChanges();
			}
		}

		private void ColumnBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				CommitColumnChanges();
			}
		}
		
		private void RowBox_UpDownClicked(object sender, System.Windows.RoutedEventArgs e)
		{
			CommitRowChanges();
		}

		private void ColumnBox_UpDownClicked(object sender, System.Windows.RoutedEventArgs e)
		{
			CommitColumnChanges();
		}
		
		/// <summary>
		/// Any grid edit or new row in progress is cancelled before the menu opens, so it is
		/// discarded rather than committed. Menu item 0, Import, is enabled only when none of the
		/// fixed-framework, fixed-width or fixed-height flags is set.
		/// </summary>
		private void IEButtonClick(object sender, System.Windows.RoutedEventArgs e)
		{
			IEditableCollectionView dataView = TableGrid.Items;
			if (dataView.IsEditingItem)
			{
				dataView.CancelEdit();
			}
			else if (dataView.IsAddingNew)
			{
				dataView.CancelNew();
			}

			var ieButton = sender as Button;
			(ieButton).ContextMenu.PlacementTarget = this;
			(ieButton).ContextMenu.IsOpen = true;

			var tableFlags = m_tableViewModel.TableWrapper.Flags ();
			// Import (item 0) is enabled only when the table's size may change. Export is left as it
			// is.
			bool isFrameworkFixed = (tableFlags & (uint)TableFlags.TABLE_FIXED_FRAMEWORK) != 0;
			bool isWidthFixed = (tableFlags & (ushort)TableFlags.TABLE_FIXED_WIDTH) != 0;
			bool isHeightFixed = (tableFlags & (ushort)TableFlags.TABLE_FIXED_HEIGHT) != 0;

			((MenuItem)ieButton.ContextMenu.Items [0]).IsEnabled = !isFrameworkFixed && !isWidthFixed && !isHeightFixed;
		}


		
		/// <summary>
		/// Each insert item needs a selected cell, an editable dimension and room under the limit.
		/// For example, once NumberOfRows equals MAX_ROWS, both row items are disabled while the
		/// column items may stay enabled.
		/// </summary>
		private void PlusClick( object sender, RoutedEventArgs e )
		{
			var plusButton = sender as Button;
			bool selected = ( SelectedRow() >= 0 && SelectedColumn() >= 0 );
			uint tableFlags = m_tableViewModel.TableWrapper.Flags();
			bool isWidthEditable = ( tableFlags & (uint)TableFlags.TABLE_FIXED_WIDTH ) == 0;
			bool isHeightEditable = ( tableFlags & (uint)TableFlags.TABLE_FIXED_HEIGHT ) == 0;
			
			( plusButton.ContextMenu.Items [ 0 ] as MenuItem ).IsEnabled = ( selected && isHeightEditable && m_tableViewModel.NumberOfRows < (int)TableLimits.MAX_ROWS 	 );	// InsertRowAbove
			( plusButton.ContextMenu.Items [ 1 ] as MenuItem ).IsEnabled = ( selected && isHeightEditable && m_tableViewModel.NumberOfRows < (int)TableLimits.MAX_ROWS 	 );	// InsertRowBelow
			( plusButton.ContextMenu.Items [ 2 ] as MenuItem ).IsEnabled = ( selected && isWidthEditable && m_tableViewModel.NumberOfColumns < (int)TableLimits.MAX_COLS );	// InsertColumnBefore
			( plusButton.ContextMenu.Items [ 3 ] as MenuItem ).IsEnabled = ( selected && isWidthEditable && m_tableViewModel.NumberOfColumns < (int)TableLimits.MAX_COLS );	// InsertColumnAfter

			plusButton.ContextMenu.PlacementTarget = this;
			plusButton.ContextMenu.IsOpen = true;
		}
		
		/// <summary>
		/// Remove items need a selected cell and an editable dimension; there is no lower bound
		/// check here.
		/// </summary>
		private void MinusClick( object sender, RoutedEventArgs e )
		{
			var removeButton = sender as Button;
			bool selected = ( SelectedRow() >= 0 && SelectedColumn() >= 0 );
			uint tableFlags = m_tableViewModel.TableWrapper.Flags();
			bool isWidthEditable = ( tableFlags & (uint)TableFlags.TABLE_FIXED_WIDTH ) == 0;
			bool isHeightEditable = ( tableFlags & (uint)TableFlags.TABLE_FIXED_HEIGHT ) == 0;
			
			( removeButton.ContextMenu.Items [ 0 ] as MenuItem ).IsEnabled = ( selected && isHeightEditable );	// RemoveRow
			( removeButton.ContextMenu.Items [ 1 ] as MenuItem ).IsEnabled = ( selected && isWidthEditable );	// RemoveColumn
			
			removeButton.ContextMenu.PlacementTarget = this;
			removeButton.ContextMenu.IsOpen = true;
		}

		/// <summary>
		/// Handles SelectionChanged bubbling up from the header type combos. Requiring equal added
		/// and removed counts skips the initial selection set in OnAutoGeneratingColumn, which adds
		/// one item and removes none. Combo index i maps to type i + 1, matching SelectedIndex =
		/// type - 1 used when the combo is built. On Cancel, the old index is restored, which
		/// raises this handler again with newType equal to oldType, so it returns at the equality
		/// check.
		/// </summary>
		private void OnComboBoxSelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			var senderCombo = e.OriginalSource as ComboBox;
			if (senderCombo != null && senderCombo.Name == "TypeCombo" && e.AddedItems.Count == e.RemovedItems.Count)
			{
				var header = senderCombo.GetVisualParent<DataGridColumnHeader>();
				int newType = senderCombo.SelectedIndex + 1;

				int oldType = (int)m_tableViewModel.TableWrapper.ColumnType(header.DisplayIndex);

				if (newType == oldType)
					return;

				if (m_tableViewModel.ColumnOccupied(header.DisplayIndex))
				{
					string message = "Changing the column type may cause loss of data.  Would you like to proceed?".ToLocalizedString();
					MessageBoxResult result = MessageBox.Show(message, "Confirm Change".ToLocalizedString(), MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel);
					if (result != MessageBoxResult.OK)
					{
						e.Handled = true;
						senderCombo.SelectedIndex = oldType > 0 ? oldType - 1 : 0;
						return;
					}
				}

				e.Handled = true;
				m_tableViewModel.SetColumnType(header.DisplayIndex, (ColumnType)newType);
				RefreshTable();
			}
		}

		/// <summary>
		/// ...until we can hook VM members to headers more cleanly
		/// </summary>
		private void OnHeaderValueChanged( object sender, RoutedEventArgs e )
		{
			// Header Index is one more than the table index, so 1 maps to title 0. Names are
			// compared ignoring case, so a change only in letter case is not stored, and the text
			// is reset to the stored title afterwards.
			var editHeader = e.OriginalSource as Controls.TableHeaderEdit;
			if( editHeader != null )
			{
				int index = editHeader.Index - 1 /* offset for Titles column*/;
				if( index >= 0 )
				{
					if( editHeader.IsColumnHeader )
					{
						// Only do this if it is different
						if( !( String.Equals( editHeader.Text, m_tableViewModel.TableWrapper.ColumnTitle( index ), StringComparison.CurrentCultureIgnoreCase ) ) )
						{
							// Check for uniqueness of name (kinda evil, but for now its the only way to do it ) 
							if ( !string.IsNullOrWhiteSpace( editHeader.Text ) && m_tableViewModel.TableWrapper.FindColumnNumberByName( editHeader.Text ) >= 0 )
							{
								string message = "Column names must be unique".ToLocalizedString();
								MessageBox.Show( message, "Naming Conflict".ToLocalizedString(), MessageBoxButton.OK );
							}
							else
							{
								m_tableViewModel.TableWrapper.SetColumnTitle( index, editHeader.Text );
								UndoManager.IsDirty = true;
							}
						}
						// Always reloads the stored title, which also reverts a rejected duplicate
						// name in the box.
						editHeader.Text = m_tableViewModel.TableWrapper.ColumnTitle( index );
					}
					else
					{
						// Only do this if it is different
						if( !( String.Equals( editHeader.Text, m_tableViewModel.TableWrapper.RowTitle( index ), StringComparison.CurrentCultureIgnoreCase ) ) )
						{
							// Check for uniqueness of name
							if ( !string.IsNullOrWhiteSpace( editHeader.Text ) && m_tableViewModel.TableWrapper.FindRowNumberByName( editHeader.Text ) >= 0 )
							{
								string message = "Row names must be unique".ToLocalizedString();
								MessageBox.Show( message, "Naming Conflict".ToLocalizedString(), MessageBoxButton.OK );
							}
							else
							{
								m_tableViewModel.TableWrapper.SetRowTitle( index, editHeader.Text );
								UndoManager.IsDirty = true;
								// OnLoadingRow builds row headers from RowNames rather than the
								// wrapper, so the list must follow the rename.
								m_tableViewModel.RowNames[ index ] = editHeader.Text;
							}
						}
						editHeader.Text = m_tableViewModel.TableWrapper.RowTitle( index );

					}
				}
			}
		}
		
		/// <summary>
		/// Each generated column's header holds its title and its type combo; the column's place
		/// in the DataTable is its place in the table.
		/// </summary>
		private void OnAutoGeneratingColumn( object sender, DataGridAutoGeneratingColumnEventArgs e )
		{
			// The column's position in the DataTable is used as its table index for the type,
			// title and header Index.
			int index = m_tableViewModel.DataTable.Columns.IndexOf( e.PropertyName );
			var typeCombo = new ComboBox { Name = "TypeCombo" };
			// Lists every type from CTYPE_STRING through CTYPE_SOUND in order, so combo position
			// plus one is the type value.
			for ( int type = (int)ColumnType.CTYPE_STRING; type <= (int)ColumnType.CTYPE_SOUND; ++type )
				typeCombo.Items.Add( m_tableViewModel.TableWrapper.ColumnTypeName( type ) );
			typeCombo.SelectedIndex = (int)m_tableViewModel.TableWrapper.ColumnType( index ) - 1;

			var header = new StackPanel();
			// Index is stored one-based; OnHeaderValueChanged subtracts one to get back to the
			// table index.
			header.Children.Add( new Controls.TableHeaderEdit { Index = index + 1, IsColumnHeader = true, Text = m_tableViewModel.TableWrapper.ColumnTitle( index ) } );
			header.Children.Add( typeCombo );
			e.Column.Header = header;
		}

		private void OnLoadingRow( object sender, DataGridRowEventArgs e )
		{
			// Row headers are recreated whenever a row container loads, taking the title from
			// RowNames at the row's index.
			int index = e.Row.GetIndex();
			e.Row.Header = new Controls.TableHeaderEdit { Index = index + 1, IsColumnHeader = false, Text = m_tableViewModel.RowNames[ index ] };
		}

		private void RefreshTable()
		{
			// Clearing and then restoring the same object forces the grid's bindings to
			// re-evaluate, regenerating columns and row headers. Assigning the same object again
			// alone would not.
			this.TableGrid.DataContext = null;
			this.TableGrid.DataContext = m_tableViewModel;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged for the page itself, separate from the view model's own
		/// notifications.
		/// </summary>
		private void OnPropertyChange( string propertyName )
		{
			if ( PropertyChanged != null )
				PropertyChanged.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
		}

		/// <summary>
		/// A cancelled edit is ignored. The row index comes from the edited DataRow's position in
		/// the view model's DataTable. Invalid text cancels the edit and puts the column default
		/// into the editor. A check box is written as "True" or "False". Empty text is not passed
		/// to SetCellValue, so the stored value stays as it was.
		/// </summary>
		private void OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			if ( e.EditAction == DataGridEditAction.Cancel )
				return;
			int column = e.Column.DisplayIndex;
			int row = m_tableViewModel.DataTable.Rows.IndexOf((e.Row.Item as System.Data.DataRowView).Row);
			string text = null;
			if ( e.EditingElement is System.Windows.Controls.TextBox )
			{
				text = (e.EditingElement as TextBox).Text;
				if ( !m_tableViewModel.IsDataValid(column, text)  )
				{
					e.Cancel = true;
					( e.EditingElement as TextBox ).Text = m_tableViewModel.TableWrapper.ColumnDefaultValue( column );
					return;
				}
			}
			if ( e.EditingElement is CheckBox )
			{
				text = (e.EditingElement as CheckBox).IsChecked.Value ? "True" : "False";
			}
			if ( !string.IsNullOrEmpty( text ) )
			{
				m_tableViewModel.SetCellValue( row, column, text );
			}
		}
	}
}
