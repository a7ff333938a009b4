/*
 * Editor panel for a row add/remove behavior. It lists the game's eligible tables in a read-only
 * combo box and restores the table stored in the behavior's tableID attribute. It also restores
 * the command and location choices. OnLoad subscribes to changes on the game's table collection,
 * so every change rebuilds the list through RefreshTableList. The three SelectionChanged handlers
 * write the user's choices back into the behavior's attributes: the table's Id, and each combo box
 * index as text.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects.Resources;
using DrataZo.Tables;
using DrataZo.Xaml.ViewModel;

namespace DrataZo.BehaviorLibrary.Behaviors {
    /// <summary>
    ///     Interaction logic for AddRemoveRow.xaml
    /// </summary>
    public partial class AddRemoveRow : UserControl {
        /// <summary>
        /// Table whose name matched the entry chosen most recently in Table_SelectionChanged.
        /// </summary>
        private TableWrapper mCurrentTable;

        public AddRemoveRow() {
            InitializeComponent();
        }

        /// <summary>
        /// Hooks the table collection so later changes refresh the list, then fills it once
        /// immediately.
        /// </summary>
        public void OnLoad(object sender, RoutedEventArgs e) { 
            ProjectManager.Instance.Game.Tables.PropertyChanged += Tables_PropertyChanged;
            RefreshTableList();
        }

        private void Tables_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            RefreshTableList();
        }

        /// <summary>
        /// Builds a fresh list on each call. tableSelectedIndex stays -1 unless the stored tableID
        /// is found among the listed tables.
        /// </summary>
        void RefreshTableList() {
            var collection = new ObservableCollection<string>();
            int tableSelectedIndex = -1;

            string previouslySelectedTableId = null;
            BehaviorViewModel b = DataContext as BehaviorViewModel;
            // A missing attribute (null) and empty text both count as no stored table.
            if(b != null && b.Behavior != null && b.Behavior.Attributes["tableID"] != null &&
                !string.IsNullOrEmpty(b.Behavior.Attributes["tableID"].Text)) {
                previouslySelectedTableId = b.Behavior.Attributes["tableID"].Text;
            }

            foreach (TableWrapper table in ProjectManager.Instance.Game.Tables) {
                // Only unskewed tables are considered; listed ones must also be writable,
                // user-facing and ordinary (not score, achievement, purchase or network tables).
                if(table.TableSkew == TableSkew.TSKEW_GENERAL) {
                    if(table.HasFlag(TableFlags.TABLE_WRITABLE) && table.HasFlag(TableFlags.TABLE_USER_FACING) && table.TableType == TableType.TTYPE_DEFAULT) { 
                        collection.Add(table.TableName());
                        // Check if this was a previously chosen table
                        if( previouslySelectedTableId != null && table.Id.CompareTo(previouslySelectedTableId) == 0) {
                            // The index is a position in the filtered list, not in the game's
                            // whole table collection. If the stored table is the third one that
                            // passes the filters, the index is 2.
                            tableSelectedIndex = collection.Count() - 1;
                        }
                    }
                }
            }

            mTable.ItemsSource = collection;
            // An existing selection is kept; otherwise the stored table is chosen, or else the
            // first entry. Selecting writes tableID (Table_SelectionChanged); that automatic
            // choice logs no undo step, as in ChangeRow.
            if (mTable.SelectedIndex < 0) {
                using (DrataZo.Undo.UndoManager.IgnoreChanges()) {
                    if (tableSelectedIndex >= 0) {
                        mTable.SelectedIndex = tableSelectedIndex;
                    }
                    else {
                        mTable.SelectedIndex = 0;
                    }
                }
            }
            mTable.IsEditable = false;
            mTable.IsReadOnly = true;

            // When no table qualifies, NoTableGrid takes the place of the selection controls.
            if (collection.Count() == 0) {
                SelectionGrid.Visibility = Visibility.Hidden;
                NoTableGrid.Visibility = Visibility.Visible;
            }
            else {
                SelectionGrid.Visibility = Visibility.Visible;
                NoTableGrid.Visibility = Visibility.Hidden;
            }

            // command and location hold combo box indices as decimal text, so "1" selects the
            // second entry, and a missing or empty attribute selects the first. These assignments
            // are not wrapped in IgnoreChanges. If an assignment changes the selection, it raises
            // Action_SelectionChanged or Position_SelectionChanged, which write the index back as
            // text.
            if(b != null && b.Behavior != null) { 
                Attribute command = b.Behavior.Attributes["command"];
                if (command != null && !string.IsNullOrEmpty(command.Text)) {
                    mAction.SelectedIndex = System.Convert.ToInt32(command.Text);
                }
                else {
                    mAction.SelectedIndex = 0;
                }

                Attribute location = b.Behavior.Attributes["location"];
                if (location != null && !string.IsNullOrEmpty(location.Text)) {
                    mPosition.SelectedIndex = System.Convert.ToInt32(location.Text);
                }
                else {
                    mPosition.SelectedIndex = 0;
                }
            }    

        }

        /// <summary>
        /// Maps the chosen name back to a table by comparing it with TableName() over every table,
        /// not only the listed ones; the first match wins. tableID is written only when its text
        /// differs from the table's Id, so reselecting the same table changes nothing. e.Handled
        /// stops the routed event from reaching ancestor elements.
        /// </summary>
        private void Table_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            BehaviorViewModel b = DataContext as BehaviorViewModel;
            if (e.AddedItems != null && e.AddedItems.Count > 0 && e.AddedItems[0] != null && b != null && b.Behavior != null) {
                string newlySelectedTable = e.AddedItems[0] as string;
                foreach (TableWrapper table in ProjectManager.Instance.Game.Tables) {
                    if (newlySelectedTable.Equals(table.TableName())) {
                        mCurrentTable = table;
                        if (b.Behavior.Attributes["tableID"] != null && table.Id != b.Behavior.Attributes["tableID"].Text) {
                            b.Behavior.Attributes["tableID"].Text = table.Id;
                        }
                        break;
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Stores the chosen action as its index text, for example "0" for the first entry.
        /// </summary>
        private void Action_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            BehaviorViewModel b = DataContext as BehaviorViewModel;
            if (b != null && b.Behavior != null) {
                b.Behavior.Attributes["command"].Text = ((ComboBox)sender).SelectedIndex.ToString();
            }
        }

        /// <summary>
        /// Stores the chosen position as index text. mIndexEE is visible only when index 2 is
        /// selected and hidden for every other index.
        /// </summary>
        private void Position_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            BehaviorViewModel b = DataContext as BehaviorViewModel;
            if (b != null && b.Behavior != null) {
                b.Behavior.Attributes["location"].Text = ((ComboBox)sender).SelectedIndex.ToString();
                if(((ComboBox)sender).SelectedIndex == 2) {
                    mIndexEE.Visibility = Visibility.Visible;                    
                }
                else {
                    mIndexEE.Visibility = Visibility.Hidden;
                }
            }
        }
    }
}
