/*
 * Keeps a tree of behavior view models in step with an actor's behavior list and turns
 * drag-and-drop edits into changes on that list. Edits never touch the child collection directly:
 * Remove, AddItem and MoveItem change Actor.Behaviors, and BehaviorsChanged then updates
 * m_children to match. The children hold one BehaviorViewModel per behavior, in model order,
 * followed by one BehaviorDropLabelViewModel, so a child's index is also its behavior's index in
 * the model. Multi-step edits run inside one undo transaction so a single undo reverts them
 * together.
 */
using DrataZo.GameObjects;
using DrataZo.GameObjects.Behaviors;
using Condition = DrataZo.GameObjects.Behaviors.Condition;
using DrataZo.Undo;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace DrataZo.Xaml.ViewModel
{
    public class BehaviorRootViewModel : BehaviorComponentViewModel
    {
        public Actor Actor { get; set; }

        public BehaviorRootViewModel(Actor actor, BehaviorComponentViewModel parent, string header)
            : base(parent)
        {
            DropType = DragDropType.Both;
            this.Actor = actor;
            // The weak event manager keeps the behavior list from holding this view model alive;
            // UnsubscribeEvents removes the handler explicitly.
            System.Collections.Specialized.CollectionChangedEventManager.AddHandler(Actor.Behaviors, BehaviorsChanged);

            m_children = new ObservableCollection<BehaviorComponentViewModel>(
                Actor.Behaviors.ReadOnlyList.Select(child => new BehaviorViewModel(child, this)).ToList()
            );

            // The drop label goes after all behaviors so that indices 0 to n-1 still line up with
            // Actor.Behaviors, and the label's own index equals the behavior count.
            m_children.Add(new BehaviorDropLabelViewModel(this));
            Name = header;
        }

        public void BehaviorsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Because the label always stays last, the model's NewStartingIndex can be used
                // unchanged as the insert position in m_children.
                var behavior = e.NewItems[0] as Behavior;
                int index = e.NewStartingIndex;
                m_children.Insert(index, new BehaviorViewModel(behavior, this));
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                var index = e.OldStartingIndex;
                // Removal is by position and relies on the same index alignment between model and
                // children.
                m_children.RemoveAt(index);
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move)
            {
                m_children.Move(e.OldStartingIndex, e.NewStartingIndex);
            }

            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
            {
                // Reset swaps in a new collection, with the trailing drop label, and raises
                // Children so bindings pick up the new instance.
                m_children = new ObservableCollection<BehaviorComponentViewModel>(
                    Actor.Behaviors.ReadOnlyList.Select(child => new BehaviorViewModel(child, this)).ToList()
                );
                m_children.Add(new BehaviorDropLabelViewModel(this));
                OnPropertyChanged("Children");
            }
        }

        /// <summary>
        /// Only the model changes here; the matching child is taken out when BehaviorsChanged
        /// handles the Remove notification. Items of any other type are ignored.
        /// </summary>
        public override void Remove(object item)
        {
            if (item is BehaviorViewModel)
            {
                var viewModel = (BehaviorViewModel)item;
                this.Actor.Behaviors.Remove(viewModel.Behavior);
            }
        }

        public override void MoveItem(object item)
        {
            if (item is BehaviorViewModel)
            {
                // Removing from the old parent and appending here share one transaction, so an
                // undo restores the behavior to where it came from.
                using (UndoManager.BeginTransaction())
                {
                    BehaviorViewModel viewModel = (BehaviorViewModel)item;
                    viewModel.Parent.Remove(viewModel);
                    AddItem(viewModel);
                }
            }
        }

        public override void MoveItem(object source, object target)
        {
            if (source is BehaviorViewModel && target is BehaviorComponentViewModel)
            {
                using (UndoManager.BeginTransaction())
                {
                    var sourceVM = (BehaviorViewModel)source;
                    var targetVM = (BehaviorComponentViewModel)target;
                    // The source is detached from its current parent, which may be this root,
                    // before it is inserted ahead of the target.
                    sourceVM.Parent.Remove(sourceVM);
                    AddItem(sourceVM, targetVM);
                }
            }
        }

        public override void AddItem(object item)
        {
            using (UndoManager.BeginTransaction())
            {
                if (item is Behavior)
                {
                    Behavior behavior = (Behavior)item;
                    Actor.Behaviors.Add(behavior);
                }
                else if (item is BehaviorViewModel)
                {
                    var behaviorVM = (BehaviorViewModel)item;
                    var behavior = behaviorVM.Behavior;
                    Actor.Behaviors.Add(behavior);
                    // Re-pointing Parent means a later move calls Remove on this root rather than
                    // on the old owner.
                    behaviorVM.Parent = this;
                }
                else if (item is Condition)
                {
                    // A dropped condition gets its own new "Rule" behavior that holds only that
                    // condition; if GetBehavior returns null, nothing is added.
                    var behavior = Behavior.GetBehavior("Rule");
                    if (behavior != null)
                    {
                        behavior.Attributes["name"].Text =
                            Utility.UtilityMethods.ToLocalizedString(behavior.Attributes["name"].Text);
                        var conditions = new UndoableList<Condition>();
                        conditions.Add(item as Condition);
                        behavior.Conditions = conditions;
                        Actor.Behaviors.Add(behavior);
                    }
                }
            }
        }

        public override void AddItem(object item, BehaviorComponentViewModel beforeItem)
        {
            using (UndoManager.BeginTransaction())
            {
                if (item is Behavior)
                {
                    Behavior behavior = (Behavior)item;
                    // Because children mirror the model, the target's child index is the model
                    // insert position. For example, with behaviors [A, B] the label is at index 2,
                    // so dropping before the label inserts at 2 and appends.
                    var beforeIndex = m_children.IndexOf(beforeItem);
                    Actor.Behaviors.Insert(beforeIndex, behavior);
                }
                else if (item is BehaviorViewModel)
                {
                    var behaviorVM = (BehaviorViewModel)item;
                    var behavior = behaviorVM.Behavior;
                    var beforeIndex = m_children.IndexOf(beforeItem);
                    Actor.Behaviors.Insert(beforeIndex, behavior);
                    behaviorVM.Parent = this;
                }
                else if (item is Condition)
                {
                    var behavior = Behavior.GetBehavior("Rule");
                    if (behavior != null)
                    {
                        behavior.Attributes["name"].Text =
                            Utility.UtilityMethods.ToLocalizedString(behavior.Attributes["name"].Text);
                        var conditions = new UndoableList<Condition>();
                        conditions.Add(item as Condition);
                        behavior.Conditions = conditions;
                        var beforeIndex = m_children.IndexOf(beforeItem);
                        Actor.Behaviors.Insert(beforeIndex, behavior);
                    }
                }
            }
        }

        /// <summary>
        /// Removes this root's handler first, then asks each child, including the drop label, to
        /// release its own subscriptions.
        /// </summary>
        public override void UnsubscribeEvents()
        {
            System.Collections.Specialized.CollectionChangedEventManager.RemoveHandler(Actor.Behaviors, BehaviorsChanged);
            foreach (var child in Children)
            {
                child.UnsubscribeEvents();
            }
        }
    }
}
