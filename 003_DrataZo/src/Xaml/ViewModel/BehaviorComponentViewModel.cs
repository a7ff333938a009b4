/*
 * Base node for the behavior tree view: it holds the name, parent link, child collection and the
 * expand, select and highlight flags bound by the UI, raising PropertyChanged when they are set.
 * Drag and drop is decided in two steps: CanDrop matches the kind of dragged data against
 * DropType, and CanAddAsChild rejects a move onto the item itself or any ancestor. The add, move,
 * remove and event members are virtual no-ops for subclasses; drop labels forward to their
 * parent's two-argument MoveItem and AddItem.
 */
using System.Collections.Generic;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DrataZo.GameObjects.Behaviors;
using DrataZo.GameObjects.Resources;

namespace DrataZo.Xaml.ViewModel
{
    public class BehaviorComponentViewModel : INotifyPropertyChanged
    {
        public BehaviorComponentViewModel()
        {
        }


        public BehaviorComponentViewModel(BehaviorComponentViewModel parent)
        {
            this.m_parent = parent;
        }

        public string Name { get; set; }

        public bool HasChildren
        {
            get
            {
                // This class never fills m_children, so it can be null and is checked before
                // counting.
                return this.m_children != null && this.m_children.Count > 0;
            }
        }

        public ObservableCollection<BehaviorComponentViewModel> Children
        {
            get
            {
                return this.m_children;
            }
        }

        public bool IsExpanded
        {
            get
            {
                return m_isExpanded;
            }
            set
            {
                // Raised on every set, even when the value is unchanged.
                m_isExpanded = value;
                this.OnPropertyChanged("IsExpanded");
            }
        }

        public bool IsSelected
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                m_isSelected = value;
                this.OnPropertyChanged("IsSelected");
            }
        }

        public BehaviorComponentViewModel Parent
        {
            get { return this.m_parent; }
            set { this.m_parent = value; }
        }


        public enum DragDropType
        {
            None,
            Behavior,
            Condition,
            Both
        }

        /// <summary>
        /// Defaults to Behavior; None makes CanDrop reject all data.
        /// </summary>
        private DragDropType m_dropType = DragDropType.Behavior;
        public DragDropType DropType
        {
            get { return m_dropType; }
            set { m_dropType = value; }
        }

        public bool CanDrop(System.Windows.IDataObject obj)
        {
            // Behaviors, their view models, image, music and sound resources, resource lists and
            // shell file drops form the behavior group; this test runs first, so data carrying
            // both kinds counts as behavior data.
            if(obj.GetDataPresent(typeof(Behavior)) ||
               obj.GetDataPresent(typeof(BehaviorViewModel)) ||
               obj.GetDataPresent(typeof(ImageResource)) ||
               obj.GetDataPresent(typeof(List<Resource>)) ||
               obj.GetDataPresent(typeof(MusicResource)) ||
               obj.GetDataPresent(typeof(SoundResource)) ||
               obj.GetDataPresent("FileNameW") ||
               obj.GetDataPresent("FileDrop"))
            {
                return ((this.DropType == DragDropType.Behavior) || (this.DropType == DragDropType.Both));
            }
            else if (obj.GetDataPresent(typeof(DrataZo.GameObjects.Behaviors.Condition)) ||
                     obj.GetDataPresent(typeof(ConditionViewModel)))
            {
                return ((this.DropType == DragDropType.Condition) || (this.DropType == DragDropType.Both));
            }
            else
            {
                return false;
            }
        }

        public bool CanAddAsChild(object item)
        {
            // Can't add to itself
            if(this == item) return false;
            // Walk up the hierarchy to make sure item is not an ancestor
            return this.Parent == null || this.Parent.CanAddAsChild(item);           
        }

        public virtual void Remove(object item)
        {
        }

        public virtual void Add()
        {
        }

        public virtual void MoveItem(object item)
        {
        }

        public virtual void MoveItem(object source, object target)
        {
        }


        public virtual void AddItem(object item)
        {
        }

        public virtual void AddItem(object item, BehaviorComponentViewModel beforeItem)
        {
        }

        public bool AllowHilight
        {
            get { return m_allowHilight; }
            set { m_allowHilight = value; this.OnPropertyChanged("AllowHilight"); }
        }
        protected ObservableCollection<BehaviorComponentViewModel> m_children;

        protected BehaviorComponentViewModel m_parent;
        protected bool m_allowHilight;
        protected bool m_isExpanded;
        protected bool m_isSelected;

        public DrataZo.Xaml.Controls.TreeListViewItem TreeViewItemParent { get; set; }
        public virtual void UnsubscribeEvents()
        {
            
        }

        public virtual BehaviorComponentViewModel RequestNext()
        {
            return null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The copy keeps a handler removed between the null check and the call from causing a
            // NullReferenceException.
            PropertyChangedEventHandler handler = this.PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

    }

}
