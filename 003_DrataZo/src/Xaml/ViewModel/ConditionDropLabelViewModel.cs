/*
 * Drop target that only accepts condition data and passes moves and adds to its parent with itself
 * as the position.
 */
using DrataZo.GameObjects.Behaviors;
using DrataZo.GameObjects.Resources;

namespace DrataZo.Xaml.ViewModel
{
   public class ConditionDropLabelViewModel : BehaviorComponentViewModel
    {
        public ConditionDropLabelViewModel(BehaviorComponentViewModel parent)
            
        : base(parent)
        {
            DropType = DragDropType.Condition;
        }

        public override void MoveItem(object item)
        {
            // Unlike the behavior label, it forwards without the CanAddAsChild ancestor check.
            this.Parent.MoveItem(item, this);
        }

        public override void AddItem(object item)
        {
            this.Parent.AddItem(item, this);
        }
    }
}
