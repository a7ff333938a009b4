using System.Linq;
using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects.Behaviors;

namespace DrataZo.Xaml.ViewModel
{
	public class ConditionViewModel : BehaviorComponentViewModel
	{
		Condition m_condition;

		public ConditionViewModel(Condition condition, BehaviorComponentViewModel parent) : base(parent)
		{
			m_condition = condition;
			Name = condition.EventType;
			DropType = DragDropType.Condition;
		}

		public AttributeList Attributes
		{
			get
			{
				return m_condition.Attributes;
			}
		}

		public Condition Condition
        {
			get 
			{
				return m_condition;
			}
        }

		public override void MoveItem (object item)
		{
			if (item != this) 
			{
				// Passing this as target places the dropped item just before this entry.
				Parent.MoveItem (item, this);
			}
		}

		public override void AddItem (object item)
		{
			Parent.AddItem (item, this);
		}

		public override BehaviorComponentViewModel RequestNext()
		{
			BehaviorComponentViewModel next = null;

			if (Parent is ConditionHeaderViewModel) {
				var parent = Parent as ConditionHeaderViewModel;
				if (parent.Children != null) {
					if (parent.Children.Contains (this)) {
						// Index of the following entry; the drop label, always last, does not count.
						var nextIndex = parent.Children.IndexOf (this) + 1;

						// Return the following element if there is one
						if (nextIndex < parent.Children.Count - 1)
						{
							return parent.Children.ElementAt (nextIndex);
						}

						// Otherwise return the preceding element
						if ((nextIndex - 2) >= 0)
						{
							// With this last of three conditions and the label, nextIndex is 3, the
							// label, so index 1 is returned.
							return parent.Children.ElementAt (nextIndex - 2);
						}
					}
				}
			}

			// Null when the parent is not a header or no longer lists this entry.
			return next;
		}
	}
}
