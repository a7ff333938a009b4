/*
 * Edits the behavior's InAppItems list from this view: per-item template buttons insert a default
 * item after the clicked one or remove it, and the other two buttons append a default item or drop
 * the last one. Each handler reaches the list through this control's DataContext as a
 * BehaviorViewModel, and the template handlers find the item through the clicked button's
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Behaviors;
using DrataZo.Xaml.ViewModel;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for InAppPurchaseRestoreItem.xaml
    /// </summary>
    public partial class InAppPurchaseRestoreItem : UserControl
    {
        /// <summary>
        /// Construct an InAppPurchaseRestoreItem behavior view.
        /// </summary>
        public InAppPurchaseRestoreItem()
        {
            InitializeComponent();
        }

        private void TemplateAddButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            InAppItem anItem = button.DataContext as InAppItem;
            BehaviorViewModel bvm = this.DataContext as BehaviorViewModel;
            InAppItem newItem = InAppItem.CreateDefaultInAppItem();
            // IndexOf plus one places the new item directly after the clicked one, so clicking the
            // item at index 2 inserts at index 3.
            bvm.Behavior.InAppItems.Insert(bvm.Behavior.InAppItems.IndexOf(anItem) + 1, newItem);
        }

        private void TemplateRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            InAppItem anItem = button.DataContext as InAppItem;
            BehaviorViewModel bvm = this.DataContext as BehaviorViewModel;
            bvm.Behavior.InAppItems.Remove(anItem);
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            BehaviorViewModel bvm = this.DataContext as BehaviorViewModel;
            InAppItem newItem = InAppItem.CreateDefaultInAppItem();
            bvm.Behavior.InAppItems.Add(newItem);
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            BehaviorViewModel bvm = this.DataContext as BehaviorViewModel;
            // This check keeps RemoveAt from running on an empty list, where Count - 1 would be
            // -1.
            if (bvm.Behavior.InAppItems.Count > 0)
            {
                bvm.Behavior.InAppItems.RemoveAt(bvm.Behavior.InAppItems.Count - 1);
            }
        }
    }
}
