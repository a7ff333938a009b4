/*
 * Drop target placed among a parent's children that passes moves and adds to that parent with
 * itself as the position.
 */
using DrataZo.GameObjects.Behaviors;
using DrataZo.GameObjects.Resources;

namespace DrataZo.Xaml.ViewModel
{
    public class BehaviorDropLabelViewModel : BehaviorComponentViewModel
    {
       public BehaviorDropLabelViewModel(BehaviorComponentViewModel parent)
            
        : base(parent)
        {
            // Copies the parent's DropType, so a null parent throws here.
            DropType = parent.DropType;
        }

        public override void MoveItem(object item)
        {
            if (CanAddAsChild(item))
            {
                this.Parent.MoveItem(item, this);
            }
        }

        public override void AddItem(object item)
        {
            this.Parent.AddItem(item, this);
        }
    }
}
