using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DrataZo.Undo
{
    /// <summary>
    /// An ObservableCollection whose inserts, removals, moves and replacements are logged with
    /// the UndoManager as undo/redo method pairs.
    /// </summary>
    public class UndoableObservableCollection<T> : ObservableCollection<T>
    {
        public UndoableObservableCollection()
        {
        }

        public UndoableObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        protected override void InsertItem(int index, T item)
        {
            UndoManager.LogMethodChange(this, "RemoveAt", new object[] { index }, "Insert", new object[] { index, item });
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            UndoManager.LogMethodChange(this, "Insert", new object[] { index, this[index] }, "RemoveAt", new object[] { index });
            base.RemoveItem(index);
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            UndoManager.LogMethodChange(this, "Move", new object[] { newIndex, oldIndex }, "Move", new object[] { oldIndex, newIndex });
            base.MoveItem(oldIndex, newIndex);
        }

        protected override void SetItem(int index, T item)
        {
            UndoManager.LogMethodChange(this, "set_Item", new object[] { index, this[index] }, "set_Item", new object[] { index, item });
            base.SetItem(index, item);
        }

        /// <summary>
        /// Logged as one step that removes the items from the last to the first, so undo inserts
        /// them back from the first to the last.
        /// </summary>
        protected override void ClearItems()
        {
            using (UndoManager.BeginTransaction())
            {
                for (int index = Count - 1; index >= 0; index--)
                {
                    UndoManager.LogMethodChange(this, "Insert", new object[] { index, this[index] }, "RemoveAt", new object[] { index });
                }
            }
            base.ClearItems();
        }
    }
}
