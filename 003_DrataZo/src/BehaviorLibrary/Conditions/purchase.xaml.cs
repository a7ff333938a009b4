using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects.Behaviors;
using DrataZo.Tables;
using DrataZo.Utility.Converters;
using Condition = DrataZo.GameObjects.Behaviors.Condition;

namespace DrataZo.BehaviorLibrary.Conditions
{
    /// <summary>
    /// Interaction logic for Purchase.xaml
    /// </summary>
    public partial class Purchase : UserControl
    {
        /// <summary>
        /// Runs on Loaded, so the list is rebuilt each time the view loads. Entry 0 is always the
        /// any-purchase text, and entry i+1 is row i of the first purchase table.
        /// </summary>
        public void OnLoad(object sender, RoutedEventArgs e)
        {
            ObservableCollection<string> items = new ObservableCollection<string>();

            // The label comes from the collapsed mAnyPurchase box, so it is set in XAML.
            items.Add(mAnyPurchase.Text);

            foreach (TableWrapper table in ProjectManager.Instance.Game.Tables)
            {
                if (table.TableType == TableType.TTYPE_PURCHASE)
                {
                    // This also writes the table's name, converted back, into the predicate's
                    // "table" attribute, so DataContext must be a Condition. Showing the view
                    // logs no undo step.
                    AttributeList attributes = ((Condition)DataContext).Predicate.Attributes;
                    TableToAttributeResourceConverter converter = new TableToAttributeResourceConverter();
                    using (DrataZo.Undo.UndoManager.IgnoreChanges())
                    {
                        attributes["table"].Text = converter.ConvertBack(table.Name, null, null, null) as string;
                    }

                    int numberOfRows = table.NumberOfRows();
                    for (int i = 0; i < numberOfRows; i++)
                    {
                        string description = table.CellValue(i, Globals.PURCHASE_TABLE_DESCRIPTION_INDEX);
                        
                        items.Add(description);
                    }

                    // We found the table, so stop looking.
                    break;
                }
            }

            // With no purchase table, the list holds only the any-purchase entry.
            mItemList.ItemsSource = items;
            // An existing selection is kept; only -1 falls back to entry 0.
            if (-1 == mItemList.SelectedIndex)
            {
                // Set it to Any purchase.
                mItemList.SelectedIndex = 0;
            }
            mItemList.IsEditable = false;
            mItemList.IsReadOnly = true;
        }
        /// <summary>
        /// Construct a Purchase condition view.
        /// </summary>
        public Purchase()
        {
            InitializeComponent();
        }
    }
}
