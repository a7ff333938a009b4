/*
 * Turns button clicks into five bubbling routed events (add group, add rule, add timer, remove
 * item, revert to prototype) so that an element above the toolbar decides what each action means.
 * Each event is registered once as a static RoutedEvent. Each also gets a CLR event whose add and
 * remove go through AddHandler and RemoveHandler, and a private raiser that builds the arguments
 * and calls RaiseEvent. The click handlers hold no logic of their own: each one calls exactly one
 * raiser, and they are wired in the markup that InitializeComponent loads.
 */
using System.Windows;
using System.Windows.Controls;
using DrataZo.Xaml.ViewModel;
using System.Windows.Media;
using DrataZo.Utility;

namespace DrataZo.Xaml.Controls.BehaviorControls
{
    /// <summary>
    /// Interaction logic for BehaviorToolbar.xaml
    /// </summary>
    public partial class BehaviorToolbar : UserControl
    {
        /// <summary>
        /// Bubble routing sends the event from the toolbar up through its ancestors, so any
        /// container can handle it with an attached handler. Registration happens once per type
        /// because the field is static, and the four fields below follow the same pattern.
        /// </summary>
        public static readonly RoutedEvent GroupAddItemEvent =
            EventManager.RegisterRoutedEvent("GroupAddItem",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BehaviorToolbar));
        public static readonly RoutedEvent RuleAddItemEvent =
            EventManager.RegisterRoutedEvent("RuleAddItem",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BehaviorToolbar));

        public static readonly RoutedEvent TimerAddItemEvent =
            EventManager.RegisterRoutedEvent("TimerAddItem",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BehaviorToolbar));

        public static readonly RoutedEvent RemoveItemEvent =
            EventManager.RegisterRoutedEvent("RemoveItem",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BehaviorToolbar));
        public static readonly RoutedEvent RevertToPrototypeEvent =
            EventManager.RegisterRoutedEvent("RevertToPrototype",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BehaviorToolbar));

        /// <summary>
        /// Subscribing with += goes into the element's routed-handler store rather than a delegate
        /// field, so handlers added here and handlers attached in XAML share one list.
        /// </summary>
        public event RoutedEventHandler GroupAddItem
        {
            add { AddHandler(GroupAddItemEvent, value); }
            remove { RemoveHandler(GroupAddItemEvent, value); }
        }

        public event RoutedEventHandler RuleAddItem
        {
            add { AddHandler(RuleAddItemEvent, value); }
            remove { RemoveHandler(RuleAddItemEvent, value); }
        }

        public event RoutedEventHandler TimerAddItem
        {
            add { AddHandler(TimerAddItemEvent, value); }
            remove { RemoveHandler(TimerAddItemEvent, value); }
        }

        public event RoutedEventHandler RemoveItem
        {
            add { AddHandler(RemoveItemEvent, value); }
            remove { RemoveHandler(RemoveItemEvent, value); }
        }
        public event RoutedEventHandler RevertToPrototype
        {
            add { AddHandler(RevertToPrototypeEvent, value); }
            remove { RemoveHandler(RevertToPrototypeEvent, value); }
        }

        /// <summary>
        /// The arguments carry only the routed event identity, with no payload. A handler therefore
        /// learns which action was requested and, from the source, which toolbar raised it.
        /// </summary>
        private void RaiseGroupAddItemEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(
                BehaviorToolbar.GroupAddItemEvent);
            RaiseEvent(newEventArgs);
        }

        private void RaiseRuleAddItemEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(
                BehaviorToolbar.RuleAddItemEvent);
            RaiseEvent(newEventArgs);
        }

        private void RaiseTimerAddItemEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(
                BehaviorToolbar.TimerAddItemEvent);
            RaiseEvent(newEventArgs);
        }

        private void RaiseRemoveItemEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(
                BehaviorToolbar.RemoveItemEvent);
            RaiseEvent(newEventArgs);
        }
        private void RaiseRevertToPrototypeEvent()
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(
                BehaviorToolbar.RevertToPrototypeEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// The named buttons and their Click wiring exist only after InitializeComponent has run.
        /// </summary>
        public BehaviorToolbar()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Climbs VisualTreeHelper.GetParent from the given object until it reaches an element of
        /// type T. The result is null when the object is not a DependencyObject or when no ancestor
        /// is a T.
        /// </summary>
        private T GetVisualParent<T>(object childObject) where T : Visual
        {
            DependencyObject child = childObject as DependencyObject;
            while ((child != null) && !(child is T))
            {
                child = VisualTreeHelper.GetParent(child);
            }
            return child as T;

        }

        private void Other_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Each click handler below maps to exactly one event, so adding a toolbar action means
        /// adding a RoutedEvent, its wrapper, a raiser and a handler.
        /// </summary>
        private void MinusButtonClicked(object sender, RoutedEventArgs e)
        {
            RaiseRemoveItemEvent();
        }

        private void btnPopup_Click(object sender, RoutedEventArgs e)
        {
        }

        private void OnAddGroup(object sender, RoutedEventArgs e)
        {
            RaiseGroupAddItemEvent();
        }

        private void OnAddTimer(object sender, RoutedEventArgs e)
        {
            RaiseTimerAddItemEvent();
        }

        private void OnAddRule(object sender, RoutedEventArgs e)
        {
            RaiseRuleAddItemEvent();
        }

        private void RevertToPrototypeButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseRevertToPrototypeEvent();
        }
    }
}
