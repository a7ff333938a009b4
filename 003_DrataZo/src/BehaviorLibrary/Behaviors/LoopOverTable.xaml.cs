/*
 * Editor panel that fills a read-only combo box with the names of the game's user-facing tables
 * each time OnLoad runs. Unlike AddRemoveRow, it applies no test on skew, writability or table
 * type, and it does not follow later changes to the table collection.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.Tables;
using DrataZo.Xaml.ViewModel;

namespace DrataZo.BehaviorLibrary.Behaviors {
    public partial class LoopOverTable : UserControl {
        public LoopOverTable() {
            InitializeComponent();
        }

        public void OnLoad(object sender, RoutedEventArgs e) {
            var collection = new ObservableCollection<string>();
            foreach (TableWrapper table in ProjectManager.Instance.Game.Tables) {
                if (table.HasFlag(TableFlags.TABLE_USER_FACING)) {
                    collection.Add(table.TableName());
                }
            }

            tableIdList.ItemsSource = collection;
            tableIdList.IsEditable = false;
            tableIdList.IsReadOnly = true;
        }
    }
}
