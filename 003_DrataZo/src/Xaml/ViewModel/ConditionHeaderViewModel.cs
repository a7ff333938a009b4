/*
 * Keeps a list of condition view models in step with an undoable list of conditions, with a drop
 * label view model added as the last child. AddItem, Remove and MoveItem change only the condition
 * list. The list's CollectionChanged event then drives ConditionsChanged, which patches the
 * children to match. Because the label comes after every condition, a child's index equals its
 * condition's index in the list. UnsubscribeEvents detaches from the list and cascades to the
 * children.
 */
using DrataZo.Undo;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects.Behaviors;
using System.Collections.ObjectModel;

namespace DrataZo.Xaml.ViewModel
{
	public class ConditionHeaderViewModel : BehaviorComponentViewModel
	{
		UndoableList<Condition> m_conditions;

		public ConditionHeaderViewModel(UndoableList<Condition> conditions, BehaviorViewModel parent) : base(parent)
		{
			Name = "Conditions";

			m_conditions = conditions;
			m_conditions.CollectionChanged += ConditionsChanged;
			m_children = new ObservableCollection<BehaviorComponentViewModel>(
				m_conditions.ReadOnlyList.Select(child => new ConditionViewModel(child, this)).ToList());
			m_children.Add(new ConditionDropLabelViewModel(this));

			DropType = DragDropType.Condition;
		}

		public override void UnsubscribeEvents()
		{
			m_conditions.CollectionChanged -= ConditionsChanged;
			foreach(BehaviorComponentViewModel item in Children)
			{
				item.UnsubscribeEvents();
			}
		}

		public void ConditionsChanged (object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only the first new item is mirrored, so each Add event is expected to carry one
			// condition; an insert at index 2 puts its view model at child 2, ahead of the label.
			if (e.Action == NotifyCollectionChangedAction.Add) 
			{
				var condition = e.NewItems[0] as Condition;
				var index = e.NewStartingIndex;
				m_children.Insert (index, new ConditionViewModel (condition, this));
			}
			if (e.Action == NotifyCollectionChangedAction.Remove) 
			{
				var i = e.OldStartingIndex;
				m_children.RemoveAt (i);
			}
			if (e.Action == NotifyCollectionChangedAction.Move)
			{
				m_children.Move (e.OldStartingIndex, e.NewStartingIndex);
			}
			// Reset builds a new collection instead of clearing the old one, so Children is raised
			// to make bindings read the new instance.
			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				m_children = new ObservableCollection<BehaviorComponentViewModel> (
					m_conditions.ReadOnlyList.Select (child => new ConditionViewModel (child, this)).ToList ());
				m_children.Add(new ConditionDropLabelViewModel(this));
				OnPropertyChanged ("Children");
			}
		}

		public override void Remove (object item)
		{
            if (item is ConditionViewModel)
            {
			    var condition = (ConditionViewModel)item;
                // The child view model is removed later by ConditionsChanged when the list reports
                // the removal; items that are not condition view models are ignored.
                m_conditions.Remove(condition.Condition);
            }
		}

		public override void MoveItem (object item)
		{
			if (item != this && item is ConditionViewModel) 
			{
				var condition = (ConditionViewModel)item;
				// The remove and the add are one undo step.
				using (UndoManager.BeginTransaction ())
				{
					condition.Parent.Remove (condition);
					AddItem (condition);
				}
			}
		}

		public override void MoveItem (object source, object target)
		{
			if (source is ConditionViewModel && target is BehaviorComponentViewModel) 
			{
				var condition = (ConditionViewModel)source;
				var beforeTarget = (BehaviorComponentViewModel)target;
				using (UndoManager.BeginTransaction ())
				{
					condition.Parent.Remove (condition);
					AddItem (condition, beforeTarget);
				}
			}
		}

		public override void AddItem (object item)
		{
			if (item is Condition)
			{
				var con = (Condition)item;
				// Conditions added to the header itself go to the top of the list.
				m_conditions.Insert (0, con);
			}
			else if(item is ConditionViewModel)
			{
				var castItem = (ConditionViewModel)item;
				var con = castItem.Condition;
				m_conditions.Insert (0, con);
				castItem.Parent = this;
			}
		}

		public override void AddItem (object item, BehaviorComponentViewModel beforeItem)
		{
			if (item is Condition)
			{
				var con = (Condition)item;
				// Because children and conditions share indices, dropping before the label gives
				// the condition count and appends at the end, while dropping before child 1
				// inserts at 1.
				int index = m_children.IndexOf (beforeItem);
				m_conditions.Insert (index, con);
			}
			else if(item is ConditionViewModel)
			{
				var castItem = (ConditionViewModel)item;
				var con = castItem.Condition;
				int index = m_children.IndexOf (beforeItem);
				m_conditions.Insert (index, con);
				castItem.Parent = this;
			}
		}
	}
}
