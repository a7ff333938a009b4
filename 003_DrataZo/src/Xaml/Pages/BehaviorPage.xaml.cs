using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Behaviors;
using DrataZo.Xaml.ViewModel;

namespace DrataZo.Xaml.Pages
{
    /// <summary>
    /// The behaviors of one actor (the page's DataContext): the tree over the actor's
    /// BehaviorRootViewModel, its toolbar, and the behavior picker to drag from.
    /// </summary>
    public partial class BehaviorPage : Page
    {
        private BehaviorRootViewModel m_root;

        public BehaviorPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A new actor gets a new tree; the old tree lets go of the old actor's lists.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            m_root?.UnsubscribeEvents();
            var actor = e.NewValue as Actor;
            m_root = actor != null ? new BehaviorRootViewModel(actor, null, "Behaviors") : null;
            BehaviorTree.DataContext = m_root;
        }

        private void OnGroupAddItem(object sender, RoutedEventArgs e)
        {
            BehaviorTree.GroupAddItem(Behavior.GetBehavior("Group"));
        }

        private void OnRuleAddItem(object sender, RoutedEventArgs e)
        {
            BehaviorTree.RuleAddButtonClicked(Behavior.GetBehavior("Rule"));
        }

        private void OnTimerAddItem(object sender, RoutedEventArgs e)
        {
            BehaviorTree.TimerAddButtonClicked(Behavior.GetBehavior("Timer"));
        }

        private void OnRemoveItem(object sender, RoutedEventArgs e)
        {
            BehaviorTree.RemoveItem();
        }
    }
}
