/*
 * Tree row container that makes nested rows of its own type, carries an IsDragOver flag, and finds
 * the container of the next behavior component through its view model.
 */
using System.Windows;
using System.Windows.Controls;
using DrataZo.Xaml.ViewModel;


namespace DrataZo.Xaml.Controls
{
    /// <summary>
    /// Interaction logic for TreeListViewItem.xaml
    /// </summary>
    public partial class TreeListViewItem : TreeViewItem
    {
        public static readonly DependencyProperty IsDragOverProperty =
            DependencyProperty.Register("IsDragOver", typeof (bool), typeof (TreeListViewItem),
                new UIPropertyMetadata(false));

        /// <summary>
        /// Static, so one selection is shared by every instance; nothing in this class sets it.
        /// </summary>
        private static TreeListViewItem s_selected;
        public static TreeListViewItem SelectedItem
        {
            get => s_selected;
            set => s_selected = value;
        }

        public bool IsDragOver
        {
            get => (bool) GetValue(IsDragOverProperty);
            set => SetValue(IsDragOverProperty, value);
        }

        /// <summary>
        /// Making child containers TreeListViewItems too keeps the selector's TreeListViewItem
        /// check true at every depth.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListViewItem;
        }

        public TreeListViewItem GetNext()
        {
            // DataContext must be a BehaviorComponentViewModel, or the as-cast gives null and the
            // call throws; a null from RequestNext returns null.
            var bvmNext = (DataContext as BehaviorComponentViewModel).RequestNext();
            return bvmNext?.TreeViewItemParent;
        }
    }
}
