/*
 * Lists the tables of the Game bound as DataContext and lets the user add, delete, select, rename
 * and reorder them. Selecting an item passes its TableWrapper to MainPage.Instance, while adding
 * and removing go through the Game itself. Reordering is a drag started by hand: mouse-down
 * records the source item and start point, mouse-move starts DragDrop once the pointer has moved
 * far enough, and HandleReceive moves the dropped table within Game.Tables. A template selector
 * gives the table named "Purchases" its own item template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using DrataZo.Undo;


using DrataZo.Xaml;
using DrataZo.Xaml.Adorners;
using DrataZo.Xaml.CustomControls;

using DrataZo.Utility;

using DrataZo.GameObjects;

using DrataZo.Tables;

namespace DrataZo.Xaml.Controls.Library
{
	/// <summary>
	/// Interaction logic for TableNavigation.xaml
	/// </summary>
	public partial class TableNavigation : ReceiverUserControl
	{
		/// <summary>
		/// Distance, in the units CorrectGetPosition returns, that the pointer must move from
		/// m_start before a drag begins.
		/// </summary>
		private const double m_Threshold = 10.0;
		private Point m_start;
		private bool m_dragging = false;
		/// <summary>
		/// Updated on each QueryContinueDrag poll with whether Ctrl is held during the current
		/// drag.
		/// </summary>
		private bool m_ctrl = false;
		/// <summary>
		/// Item pressed last; its DataContext is the payload of the drag.
		/// </summary>
		private ListBoxItem m_dragSource = null;

		public TableNavigation()
		{
			this.InitializeComponent();
		}

		private void RemoveButton_Click(object sender, RoutedEventArgs e)
		{
			var currentGame = DataContext as Game;
			if (currentGame == null)
			{
				return;
			}

			if (currentGame.Tables == null)
				return;

			var table = TablesListBox.SelectedItem as TableWrapper;

			if (table == null)
			{
				return;
			}

			// TABLE_PERMANENT marks a table that cannot be deleted; for such a table
			// the button does nothing and shows no message.
			bool tableCanBeDeleted = ((table.Flags() & (uint)TableFlags.TABLE_PERMANENT) == 0);

			if (tableCanBeDeleted)
			{
				string warnings = "Are you sure you want to delete this table?" + "\n" + "This operation cannot be undone.";
				MessageBoxResult result = MessageBox.Show(warnings, "Confirm Delete", MessageBoxButton.OKCancel, MessageBoxImage.Exclamation, MessageBoxResult.Cancel, MessageBoxOptions.None);

				if (result == MessageBoxResult.OK)
				{
					// Clears the main page's current table first, so MainPage no longer refers to
					// the table being removed.
					if (MainPage.Instance.CurrentTable == table)
					{
						MainPage.Instance.CurrentTable = null;
					}

					currentGame.RemoveTable(table);
				}

			}
		}

		private void TablesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!(sender is ListBox))
			{
				return;
			}
			ListBox listBox = sender as ListBox;

			var table = listBox.SelectedItem as TableWrapper;
			if (table == null) return;

			MainPage.Instance.SetTable(table);
		}

		/// <summary>
		/// True only when a game with a table list is bound and that list holds at most 500 tables;
		/// AddRegularTable applies its own limit of 100.
		/// </summary>
		private bool CanAddTable()
		{
			var currentGame = DataContext as Game;
			return currentGame != null && currentGame.Tables != null && currentGame.Tables.Count<=500;
		}

		private void AddRegularTable_Click(object sender, RoutedEventArgs e)
		{
			var currentGame = DataContext as Game;
			if (currentGame == null)
				return;

			if (currentGame.Tables == null)
				return;

			// With 100 tables already present, the user sees a message and nothing is added, so
			// this path never creates more than 100.
			if (currentGame.Tables.Count >= 100)
			{
				MessageBox.Show("A Maximum of 100 tables are allowed per project".ToLocalizedString());
				return;
			}

			// Read before AddTable runs, so it equals the index the appended item takes: with 3
			// items, the new one is at index 3.
			var numberOfItems = TablesListBox.Items.Count;

			int tableNum =1;
			// Takes the first number whose name passes IsTableNameValid; if "Table 1" and "Table
			// 2" fail, the new table is "Table 3".
			while (!TableWrapper.IsTableNameValid("Table".ToLocalizedString() + " " + tableNum))
			{
				tableNum++;
			}

			var table = new TableWrapper("Table".ToLocalizedString() + " " + tableNum, TableType.TTYPE_DEFAULT, TableSkew.TSKEW_GENERAL);
			// New tables start writable, and the loop below makes each of their columns editable.
			table.ChangeFlag(TableFlags.TABLE_WRITABLE, true);
			
			int count = table.NumberOfColumns();
			for(int i=0; i<count; ++i)
			{
				table.SetColumnReadOnly(i, false);	
			}
			
			currentGame.AddTable(table,null);
			// The new table is the last item; selecting it opens it.
			TablesListBox.SelectedIndex = numberOfItems;

		}

		/// <summary>
		/// F2 puts the first NoteEdit inside the item into edit mode; an item without one is left
		/// as it is.
		/// </summary>
		private void TablesListBoxItem_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.F2)
			{
				var item = sender as ListBoxItem;
				if (item != null)
				{
					var noteEdits = UtilityMethods.FindVisualChildren<NoteEdit>(item);
					if (noteEdits != null && noteEdits.Count() > 0)
					{
						var noteEdit = noteEdits.ElementAt(0);
						noteEdit.EditMode = true;
					}

				}
			}
		}

		/// <summary>
		/// Only shows the backstage; a double-click while it is visible does not hide it.
		/// </summary>
		private void TablesListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if(!MainPage.Instance.IsBackStageVisible)
				MainPage.Instance.ToggleBackstageVisibility();
		}

		#region Drag and Drop

		/// <summary>
		/// Every press on an item arms a possible drag; whether it becomes a drag is decided in
		/// PreviewMouseMove.
		/// </summary>
		private void TablesListBoxItem_PreviewMouseDown(object sender, MouseEventArgs e)
		{
			m_dragSource = sender as ListBoxItem;
			m_dragging = true;
			m_start = this.CorrectGetPosition();
		}

		private void TablesListBoxItem_PreviewMouseUp(object sender, MouseEventArgs e)
		{
			m_dragging = false;
		}

		private void TablesListBoxItem_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			// While a TextBox has keyboard focus, for example during a rename, moving the mouse
			// never starts a drag; the check matches the exact type only, not subclasses.
			if(Keyboard.FocusedElement != null && Keyboard.FocusedElement.GetType() == typeof(TextBox))
			{
				return;
			}

			if (!m_dragging)
				return;

			//  Get the current mouse position
			Point mousePos = this.CorrectGetPosition();

			// Straight-line distance: a move of 6 right and 8 down gives 10, which is not above
			// the threshold, while 9 and 12 gives 15 and starts the drag.
			var diff = Math.Sqrt(Math.Pow(mousePos.X - m_start.X, 2) + Math.Pow(mousePos.Y - m_start.Y, 2));

			if (diff > m_Threshold)
				BeginDrag();
		}

		/// <summary>
		/// Shows an AdornerWindow bound to the dragged table that follows the pointer. It then runs
		/// DoDragDrop, which returns only when the drag ends, and afterwards removes the handlers,
		/// detaches the adorner and disarms dragging.
		/// </summary>
		private void BeginDrag()
		{			
			var adorner = new AdornerWindow();
			adorner.DataContext = m_dragSource.DataContext;

			adorner.Show();

			// Converts device pixels to device-independent units: at 150% scaling M11 is 1.5, so
			// dpix is 144, and a pointer X of 300 places the adorner at 300 * 96/144 = 200.
			Matrix matrix = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
			double dpix = matrix.M11 * 96;
			double dpiy = matrix.M22 * 96;
			GiveFeedbackEventHandler feedbackHandler = delegate(object x, GiveFeedbackEventArgs y)
			{
				Point mousePos = CorrectMouseMethods.CorrectGetPosition();
				adorner.SetPosition(mousePos.X * (96 / dpix), mousePos.Y * (96 / dpiy));
			};

			QueryContinueDragEventHandler queryContinueHandler;
			queryContinueHandler = delegate(object x, QueryContinueDragEventArgs ne)
			{
				m_ctrl = ne.KeyStates.HasFlag(DragDropKeyStates.ControlKey);
			};

			DragDrop.AddGiveFeedbackHandler(m_dragSource, feedbackHandler);
			DragDrop.AddQueryContinueDragHandler(m_dragSource, queryContinueHandler);

			try
			{
				// The TableWrapper is the payload, which HandleReceive reads back with
				// GetData(typeof(TableWrapper)). Exceptions are logged and swallowed so the
				// cleanup below still runs.
				DragDrop.DoDragDrop(m_dragSource, m_dragSource.DataContext, DragDropEffects.All);
			}
			catch (System.Exception e)
			{
				Console.WriteLine("DragDrop exception: {0}", e);
			}

			DragDrop.RemoveGiveFeedbackHandler(m_dragSource, feedbackHandler);
			DragDrop.RemoveQueryContinueDragHandler(m_dragSource, queryContinueHandler);
			adorner.Detach();

			// Disarms dragging, so later mouse moves start no new drag until the next press.
			m_dragging = false;
		}

		private void Grid_PreviewDragOver(object sender, DragEventArgs e)
		{
			// OriginalSource is often an element inside the item, so the code walks up to the
			// containing ListBoxItem to set its drag-over highlight; DragLeave clears it the same
			// way.
			var item = (e.OriginalSource is ListBoxItem) ? e.OriginalSource as ListBoxItem : UtilityMethods.GetVisualParent<ListBoxItem>(e.OriginalSource);
			if (item != null)
				TreeViewStyles.SetIsValidDragOver(item, true);
		}

		private void Grid_PreviewDragLeave(object sender, DragEventArgs e)
		{
			var item = (e.OriginalSource is ListBoxItem) ? e.OriginalSource as ListBoxItem : UtilityMethods.GetVisualParent<ListBoxItem>(e.OriginalSource);
			if (item != null)
				TreeViewStyles.SetIsValidDragOver(item, false);
		}

		private void ReceiverUserControl_DragOver(object sender, DragEventArgs e)
		{
			// Only TableWrapper data is accepted; any other data is left unhandled.
			if (e.Data.GetDataPresent(typeof(TableWrapper)))
			{
				// Handle table wrappers normally...
				e.Effects = DragDropEffects.All;
				e.Handled = true;
			}
		}

		/// <summary>
		/// Returns false when there is no game, no table list, no TableWrapper in the data, or a
		/// target item with no table. Returns true once the table has been placed.
		/// </summary>
		public override bool HandleReceive(object sender, object originalSource, IDataObject data, System.Windows.Point receivePosition, DragDropKeyStates keys= DragDropKeyStates.None)
		{
			var currentGame = DataContext as Game;
			if (currentGame == null) return false;

			var tables = currentGame.Tables;
			if (tables == null) return false;

			TableWrapper table = data.GetData(typeof(TableWrapper)) as TableWrapper;

			if (table == null)
				return false;

			ListBoxItem item = UtilityMethods.GetVisualParent<ListBoxItem>(originalSource);
			// A drop outside any list item moves the table to the end of the list.
			if (item == null)
			{
				tables.Remove(table);
				tables.Add(table);

				return true;
			}

			var targetTable = item.DataContext as TableWrapper;
			if (targetTable == null)
			{
				return false;
			}

			// Remove shifts later indexes, so with A,B,C,D, dropping A on C (0 to 2) gives B,C,A,D
			// and A lands after the target. Dropping D on B (3 to 1) gives A,D,B,C and D lands
			// before it.
			int sourceIndex = tables.IndexOf(table);
			int targetIndex = tables.IndexOf(targetTable);

			// Skip over moves to itself
			if (sourceIndex != targetIndex)
			{
				tables.Remove(table);
				tables.Insert(targetIndex, table);
			}

			// Reselect table after focus changes due to adorner removal. 
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				TablesListBox.SelectedItem = table;
			}), DispatcherPriority.Background);

			return true;
		}

		#endregion

	}

	/// <summary>
	/// A TableWrapper named exactly "Purchases" gets PurchasesTableTemplate and every other item
	/// gets CommonTableTemplate, both looked up in the resources of the nearest UserControl above
	/// the container.
	/// </summary>
	public class TableNavigationTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			UserControl userControl = UtilityMethods.GetVisualParent<UserControl>(container);

			if (item is TableWrapper && ((TableWrapper)item).Name == "Purchases")
			{
				return userControl.Resources["PurchasesTableTemplate"] as DataTemplate;

			} else {
				return userControl.Resources["CommonTableTemplate"] as DataTemplate;
			}
			
		}
	}
}
