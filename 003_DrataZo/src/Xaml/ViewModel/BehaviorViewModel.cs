/*
 * Wraps one Behavior as a node in the behavior editor tree, with the child nodes it needs chosen
 * by the behavior's Class. Compound and timer behaviors list their child behaviors, always
 * followed by a drop label. They follow the model through a weak CollectionChanged subscription,
 * so edits go to the model's Behaviors list and the view-model children are rebuilt from its
 * notifications. Rule, loop and table-loop behaviors instead hold fixed header nodes for
 * conditions, "do" and "else" lists. Moves remove from the old parent and then insert, inside one
 * undo transaction. UnsubscribeEvents drops the subscription and walks the subtree.
 */
using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects.Behaviors;
using DrataZo.Undo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace DrataZo.Xaml.ViewModel
{
	public class BehaviorViewModel : BehaviorComponentViewModel
	{
		private Behavior m_behavior;

		private ConditionHeaderViewModel m_conditions;

		private BehaviorHeaderViewModel m_behaviors;

		private BehaviorHeaderViewModel m_elseBehaviors;

		public AttributeList Attributes
		{
			get
			{
				return this.m_behavior.Attributes;
			}
		}

		public Behavior Behavior
		{
			get
			{
				return this.m_behavior;
			}
		}

		/// <summary>
		/// Set once in the constructor from the behavior's Class string; AddItem, Remove and
		/// MoveItem accept children only for Group and Timer.
		/// </summary>
		public BehaviorType Type
		{
			get;
			protected set;
		}

		public BehaviorViewModel(Behavior behavior, BehaviorComponentViewModel parent) : base(parent)
		{
            this.m_behavior = behavior;
			string behaviorClass = this.m_behavior.Class;
			if (behaviorClass != null)
			{
				switch (behaviorClass)
				{
					// Children mirror the model's Behaviors by index, plus a trailing drop label
					// at index Count, so BehaviorsChanged can use the model's indices directly on
					// m_children.
					case "CompoundBehavior":
						{
							this.Type = BehaviorType.Group;
							this.m_children = new ObservableCollection<BehaviorComponentViewModel>(this.m_behavior.Behaviors.ReadOnlyList.Select((Behavior child) => new BehaviorViewModel(child, this)).ToList<BehaviorComponentViewModel>());
							this.m_children.Add(new BehaviorDropLabelViewModel(this));
							// CollectionChangedEventManager holds the handler weakly, so the model
							// list does not keep this node alive; UnsubscribeEvents removes it for
							// the same two classes.
							CollectionChangedEventManager.AddHandler(this.m_behavior.Behaviors, new EventHandler<NotifyCollectionChangedEventArgs>(this.BehaviorsChanged));
							break;
						}
					case "TimerBehavior":
						{
							this.Type = BehaviorType.Timer;
							this.m_children = new ObservableCollection<BehaviorComponentViewModel>(this.m_behavior.Behaviors.ReadOnlyList.Select((Behavior child) => new BehaviorViewModel(child, this)).ToList<BehaviorComponentViewModel>());
							this.m_children.Add(new BehaviorDropLabelViewModel(this));
							CollectionChangedEventManager.AddHandler(this.m_behavior.Behaviors, new EventHandler<NotifyCollectionChangedEventArgs>(this.BehaviorsChanged));
							break;
						}
					// Rule nodes get three fixed headers in the order conditions, do, else; items
					// are dropped onto the headers rather than onto this node's children.
					case "RuleBehavior":
						{
							this.Type = BehaviorType.Rule;
							base.DropType = BehaviorComponentViewModel.DragDropType.Both;
							this.m_children = new ObservableCollection<BehaviorComponentViewModel>();
							this.m_conditions = new ConditionHeaderViewModel(this.m_behavior.Conditions, this);
							this.m_behaviors = new BehaviorHeaderViewModel(this.m_behavior.Behaviors, this, BehaviorHeaderType.Do);
							this.m_elseBehaviors = new BehaviorHeaderViewModel(this.m_behavior.ElseBehaviors, this, BehaviorHeaderType.Else);
							this.m_children.Add(this.m_conditions);
							this.m_children.Add(this.m_behaviors);
							this.m_children.Add(this.m_elseBehaviors);
							break;
						}
					case "LoopBehavior":
						{
							this.Type = BehaviorType.Loop;
							base.DropType = BehaviorComponentViewModel.DragDropType.Both;
							this.m_children = new ObservableCollection<BehaviorComponentViewModel>();
							this.m_conditions = new ConditionHeaderViewModel(this.m_behavior.Conditions, this);
							this.m_behaviors = new BehaviorHeaderViewModel(this.m_behavior.Behaviors, this, BehaviorHeaderType.Do);
							this.m_children.Add(this.m_conditions);
							this.m_children.Add(this.m_behaviors);
							break;
						}
					case "LoopTableBehavior":
						{
							this.Type = BehaviorType.LoopOverTable;
							base.DropType = BehaviorComponentViewModel.DragDropType.Both;
							this.m_children = new ObservableCollection<BehaviorComponentViewModel>();
							this.m_behaviors = new BehaviorHeaderViewModel(this.m_behavior.Behaviors, this, BehaviorHeaderType.Do);
							this.m_children.Add(this.m_behaviors);
							break;
						}
					// Note and unrecognised classes get no child collection here.
					case "NoteBehavior":
						{
							this.Type = BehaviorType.Note;
							break;
						}
					default:
						{
							this.Type = BehaviorType.Behavior;
							break;
						}
				}
			}
			else
			{
				this.Type = BehaviorType.Behavior;
			}
			// The display name is the raw Class string, and the null-parent check only runs after
			// the children have been built.
			base.Name = this.m_behavior.Class;
			if (base.Parent == null)
			{
				throw new Exception("Parent is null");
			}
		}

		/// <summary>
		/// Dropping onto a behavior delegates to its parent with this node as the insert-before
		/// target, so the item lands just above this behavior.
		/// </summary>
		public override void AddItem(object item)
		{
			base.Parent.AddItem(item, this);
		}

		public override void AddItem(object item, BehaviorComponentViewModel beforeItem)
		{
			if (this.Type != BehaviorType.Group && this.Type != BehaviorType.Timer)
			{
				return;
			}
			else
			{
				if (item is BehaviorViewModel)
				{
					BehaviorViewModel behaviorViewModel = (BehaviorViewModel)item;
					Behavior behavior = behaviorViewModel.Behavior;
					// -1 means "no valid position"; the item is silently not inserted in that
					// case.
					int insertIndex = -1;
					if (beforeItem is BehaviorViewModel)
					{
						// Before a behavior: use that behavior's index in the model list.
						insertIndex = this.m_behavior.Behaviors.IndexOf((beforeItem as BehaviorViewModel).Behavior);
					}
					else if (this.HasChildren)
					{
						// Any other target, usually the trailing drop label, uses its index in
						// m_children, which equals the model count. For example, with children A,
						// B, label, dropping on the label gives index 2, so the item is appended.
						insertIndex = this.m_children.IndexOf(beforeItem);
					}
					if (insertIndex >= 0)
					{
						// Only the model is changed here; BehaviorsChanged then inserts the
						// matching view-model node at the same index.
						this.m_behavior.Behaviors.Insert(insertIndex, behavior);
						behaviorViewModel.Parent = this;
					}
				}
				else if (item is Behavior)
				{
					// A raw Behavior (for example one dragged in from the library) is inserted the
					// same way, and BehaviorsChanged creates a new view model for it.
					Behavior behavior = item as Behavior;
					int insertIndex = -1;
					if (beforeItem is BehaviorViewModel)
					{
						insertIndex = this.m_behavior.Behaviors.IndexOf((beforeItem as BehaviorViewModel).Behavior);
					}
					else if (this.HasChildren)
					{
						insertIndex = this.m_children.IndexOf(beforeItem);
					}
					if (insertIndex >= 0)
					{
						this.m_behavior.Behaviors.Insert(insertIndex, behavior);
					}
				}
				return;
			}
		}

		public void BehaviorsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
            Behavior newItem;
            int newStartingIndex;
            int oldStartingIndex;
            if (this.HasChildren)
			{
				if (e.Action == NotifyCollectionChangedAction.Add)
				{
					// Only the first item of an Add is taken, placed at NewStartingIndex, which
					// lines up because children mirror the model by index.
					newItem = e.NewItems[0] as Behavior;
					newStartingIndex = e.NewStartingIndex;
					this.m_children.Insert(newStartingIndex, new BehaviorViewModel(newItem, this));
				}
				if (e.Action == NotifyCollectionChangedAction.Remove)
				{
					oldStartingIndex = e.OldStartingIndex;
					// Remove and Move reuse the model's indices directly, which keeps the drop
					// label last as long as the two lists stay aligned.
					this.m_children.RemoveAt(oldStartingIndex);
				}
				if (e.Action == NotifyCollectionChangedAction.Move)
				{
					this.m_children.Move(e.OldStartingIndex, e.NewStartingIndex);
				}
				if (e.Action == NotifyCollectionChangedAction.Reset)
				{
					// The collection instance is replaced here, with the trailing drop label, so
					// Children must be raised for bindings to pick it up.
					this.m_children = new ObservableCollection<BehaviorComponentViewModel>(this.m_behavior.Behaviors.ReadOnlyList.Select((Behavior child) => new BehaviorViewModel(child, this)).ToList<BehaviorComponentViewModel>());
					this.m_children.Add(new BehaviorDropLabelViewModel(this));
					base.OnPropertyChanged("Children");
				}
			}
		}

		/// <summary>
		/// Returns the sibling after this node. If this node is last, it returns the one before it,
		/// and null if it has no sibling; the trailing drop label does not count. For example, with
		/// A,B,C,label and this = C, index 3 is the label, so index 1 (B) is returned.
		/// </summary>
		public override BehaviorComponentViewModel RequestNext()
		{
			BehaviorComponentViewModel item = null;
			// Siblings live under either a header node or the root; for any other parent type null
			// is returned.
			if (base.Parent is BehaviorHeaderViewModel)
			{
				BehaviorHeaderViewModel behaviorHeaderViewModel = base.Parent as BehaviorHeaderViewModel;
				if (behaviorHeaderViewModel.HasChildren && behaviorHeaderViewModel.Children.Contains(this))
				{
					int nextIndex = behaviorHeaderViewModel.Children.IndexOf(this) + 1;
					if (nextIndex < behaviorHeaderViewModel.Children.Count - 1)
					{
						return behaviorHeaderViewModel.Children.ElementAt<BehaviorComponentViewModel>(nextIndex);
					}
					else if (nextIndex - 2 >= 0)
					{
						return behaviorHeaderViewModel.Children.ElementAt<BehaviorComponentViewModel>(nextIndex - 2);
					}
				}
			}
			else if (base.Parent is BehaviorRootViewModel)
			{
				BehaviorRootViewModel behaviorRootViewModel = base.Parent as BehaviorRootViewModel;
				if (behaviorRootViewModel.HasChildren && behaviorRootViewModel.Children.Contains(this))
				{
					int nextIndex = behaviorRootViewModel.Children.IndexOf(this) + 1;
					// Same rule as for a header parent: Count - 1 excludes the trailing drop
					// label.
					if (nextIndex < behaviorRootViewModel.Children.Count - 1)
					{
						return behaviorRootViewModel.Children.ElementAt<BehaviorComponentViewModel>(nextIndex);
					}
					else if (nextIndex - 2 >= 0)
					{
						return behaviorRootViewModel.Children.ElementAt<BehaviorComponentViewModel>(nextIndex - 2);
					}
				}
			}
			return item;
		}

		public override void Remove(object item)
		{
			// Only Group and Timer nodes own a child list; for others the call does nothing.
			if (this.Type != BehaviorType.Group && this.Type != BehaviorType.Timer)
			{
				return;
			}
			else
			{
				if (!(item is BehaviorViewModel))
				{
					return;
				}
				else
				{
					BehaviorViewModel behaviorViewModel = (BehaviorViewModel)item;
					// Removing from the model triggers BehaviorsChanged, which drops the child
					// node at the same index.
					this.m_behavior.Behaviors.Remove(behaviorViewModel.Behavior);
					return;
				}
			}
		}

		public override void MoveItem(object item)
		{
			// The parent performs the move with this node as the target, so the source ends up
			// placed before this behavior.
			if (!base.CanAddAsChild(item))
			{
				return;
			}
			else
			{
				base.Parent.MoveItem(item, this);
				return;
			}
		}

		public override void MoveItem(object source, object target)
		{
			if (this.Type != BehaviorType.Group && this.Type != BehaviorType.Timer)
			{
				return;
			}
			else
			{
				if (!(source is BehaviorViewModel))
				{
					return;
				}
				else
				{
					// A drop label target means "append to the end", as resolved in AddItem.
					if (!(target is BehaviorViewModel) && !(target is BehaviorDropLabelViewModel))
					{
						return;
					}
					else
					{
						BehaviorViewModel behaviorViewModel = (BehaviorViewModel)source;
						BehaviorComponentViewModel behaviorComponentViewModel = (BehaviorComponentViewModel)target;
						// Removing from the old parent and inserting here share one undo
						// transaction, so a single undo restores the original position.
						using (UndoManager.BeginTransaction())
						{
							// The source is removed before it is inserted, so an item moved within
							// the same list is never present twice at once.
							behaviorViewModel.Parent.Remove(behaviorViewModel);
							this.AddItem(behaviorViewModel, behaviorComponentViewModel);
						}
						return;
					}
				}
			}
		}

		public override void UnsubscribeEvents()
		{
			// Mirrors the constructor: only compound and timer behaviors subscribed to their
			// Behaviors list.
			if (this.m_behavior.Class == "CompoundBehavior" || this.m_behavior.Class == "TimerBehavior")
			{
				CollectionChangedEventManager.RemoveHandler(this.m_behavior.Behaviors, new EventHandler<NotifyCollectionChangedEventArgs>(this.BehaviorsChanged));
			}
			if (!this.HasChildren)
			{
				return;
			}
			else
			{
				// Recurses so every nested behavior and header in the subtree also releases its
				// subscriptions.
				foreach (BehaviorComponentViewModel child in base.Children)
				{
					child.UnsubscribeEvents();
				}
				return;
			}
		}
	}
}
