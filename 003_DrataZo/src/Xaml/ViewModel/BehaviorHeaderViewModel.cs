/*
 * Keeps a list of child view models that mirrors an undoable list of Behaviors and always ends
 * with a drop label. Add, remove and move requests only edit the behavior list. The list's
 * CollectionChanged event then comes back through BehaviorsChanged, which updates the children to
 * match. UnsubscribeEvents detaches this header and each child from those events.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using DrataZo.GameObjects.Behaviors;
using DrataZo.Undo;
using DrataZo.Utility;

namespace DrataZo.Xaml.ViewModel
{

    public class BehaviorHeaderViewModel : BehaviorComponentViewModel
    {
        public BehaviorHeaderViewModel(UndoableList<Behavior> behaviors, BehaviorComponentViewModel parent, BehaviorHeaderType type) : base(parent)
	    {
	        m_behaviors = behaviors;
		    m_behaviors.CollectionChanged += BehaviorsChanged;

            this.Type = type;
			// Each behavior keeps the same index here as in m_behaviors, because the drop label is
			// appended last.
			m_children = new ObservableCollection<BehaviorComponentViewModel>(m_behaviors.ReadOnlyList.Select((child) => new BehaviorViewModel(child, this)).ToList());
            m_children.Add(new BehaviorDropLabelViewModel(this));

		    // Do maps to "do" and any other type maps to "else".
		    Name = (Type == BehaviorHeaderType.Do ? "do".ToLocalizedString() : "else".ToLocalizedString());
	    }

        public BehaviorHeaderType Type { get; protected set; }

        public override void UnsubscribeEvents()
        {
	        m_behaviors.CollectionChanged -= BehaviorsChanged;
            foreach(var child in Children)
            {
                child.UnsubscribeEvents();
            }
        }

        /// <summary>
        /// Relies on the index rule from the constructor, so the list's start indexes can be used
        /// directly on m_children. Only the first added item is wrapped.
        /// </summary>
        public void BehaviorsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if(e.Action == NotifyCollectionChangedAction.Add)
            {
                var item = e.NewItems[0] as Behavior;

                var index = e.NewStartingIndex;

                m_children.Insert(index,new BehaviorViewModel(item, this));
            }

            if(e.Action == NotifyCollectionChangedAction.Remove)
            {
                var index = e.OldStartingIndex;
                m_children.RemoveAt(index);
            }

            if(e.Action == NotifyCollectionChangedAction.Move)
            {
                m_children.Move(e.OldStartingIndex, e.NewStartingIndex);
            }

            if(e.Action == NotifyCollectionChangedAction.Reset)
            {
                // A reset replaces the whole collection rather than editing it. Because of that,
                // the Children property change has to be raised so bindings pick up the new
                // instance.
                m_children = new ObservableCollection<BehaviorComponentViewModel>(m_behaviors.ReadOnlyList.Select((child) => new BehaviorViewModel(child, this)).ToList());
                m_children.Add(new BehaviorDropLabelViewModel(this));

                OnPropertyChanged("Children");
            }

        }

        /// <summary>
        /// Only the model is removed here; its view model goes away when BehaviorsChanged handles
        /// the Remove event.
        /// </summary>
        public override void Remove(object item)
        {
            if(item is BehaviorViewModel)
            {
                var bvvm = (BehaviorViewModel) item;
                m_behaviors.Remove(bvvm.Behavior);
            }
        }

        /// <summary>
        /// Moves the behavior to the top of this header, because AddItem inserts at index 0.
        /// </summary>
        public override void MoveItem(object item)
        {
            if(CanAddAsChild(item))
            {
                if(item is BehaviorViewModel)
                {
                    var bvvm = (BehaviorViewModel)item;

                    // The remove and the add are one undo step.
                    using (UndoManager.BeginTransaction())
                    {
                        bvvm.Parent.Remove(bvvm);
                        AddItem(bvvm);
                    }
                }
            }
        }

        public override void MoveItem(object source, object target)
        {
            if (source is BehaviorViewModel && target is BehaviorComponentViewModel)
            {
                var sourceBVVM = (BehaviorViewModel)source;
                var targetBCVM = (BehaviorComponentViewModel)target;

                // The removal happens before AddItem looks up the target's index. Once the removal
                // is mirrored into m_children, moving A before C in [A, B, C, label] finds C at 1
                // and gives [B, A, C].
                using (UndoManager.BeginTransaction())
                {
                    sourceBVVM.Parent.Remove(sourceBVVM);
                    AddItem(sourceBVVM, targetBCVM);
                }
            }
        }

        public override void AddItem(object item)
        {
            if(item is Behavior)
            {
                var behavior = (Behavior) item;
                // Dropping onto the header itself puts the behavior first.
                m_behaviors.Insert(0, behavior);
            }
            else if (item is BehaviorViewModel)
            {
                var bvvm = (BehaviorViewModel)item;

                var behavior = bvvm.Behavior;
                m_behaviors.Insert(0, behavior);
                // Reparenting sends later Remove calls through bvvm.Parent to this header.
                bvvm.Parent = this;
            }
        }

        public override void AddItem(object item, BehaviorComponentViewModel beforeItem)
        {
            if(item is Behavior)
            {
                var behavior = (Behavior) item;
                // With [B0, B1, label], passing the label as beforeItem gives index 2, which
                // appends after B1; passing B1 gives index 1.
                var index = m_children.IndexOf(beforeItem);
                m_behaviors.Insert(index, behavior);
            }
            else if (item is BehaviorViewModel)
            {
                var bvvm = (BehaviorViewModel) item;

                var behavior = bvvm.Behavior;
                var index = m_children.IndexOf(beforeItem);
                m_behaviors.Insert(index, behavior);
                bvvm.Parent = this;
            }
        }

        /// <summary>
        /// The model list shared with the caller; the constructor subscribes to its change events.
        /// </summary>
        private UndoableList<Behavior> m_behaviors; 

    }
}
