/*
 * Wraps a List<T> so each edit is first logged with UndoManager as a pair of method calls, one
 * that reverses it and one that repeats it, and is then applied between changing and changed
 * notifications. Every edit logs through OnAddItemToList or OnRemoveItemFromList. Edits made of
 * several logged steps (indexer growth, Move, Clear) group those steps in one UndoManager
 * transaction. Notifications fire only while NotificationEnabled is true, but undo logging happens
 * regardless. Most index arguments are clamped or padded rather than rejected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using DrataZo.GameObjects;
using System.Xml.Serialization;

namespace DrataZo.Undo
{
    public class UndoableList<T> : IList<T>, IUndoableList, INotifyCollectionChanged, IHasProperties, INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store; every constructor replaces this initial instance, so all reads and writes
        /// go through whichever list the constructor built.
        /// </summary>
        private List<T> m_items = new List<T>();

                #region Events

        /// <summary>
        /// Event raised after the collection has changed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged = null;

        /// <summary>
        /// Event raised when the collection is about to change.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanging = null;

        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangingEventHandler PropertyChanging;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Both the handler check and NotificationEnabled must pass, so turning notifications
            // off silences events but leaves undo logging untouched.
            if (CollectionChanged != null && NotificationEnabled)
            {
                // Raise the event.
                CollectionChanged(this, e);
            }
        }

        protected virtual void OnCollectionChanging(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanging != null && NotificationEnabled)
            {
                // Raise the event.
                CollectionChanging(this, e);
            }
        }

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null && NotificationEnabled)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        protected void OnPropertyChanging(string name)
        {
            if (PropertyChanging != null && NotificationEnabled)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(name));
            }
        }

        private void OnAddItemToList(object item, int index)
        {
            // The first name and arguments reverse the addition and the second pair repeats it,
            // using this class's own RemoveAt and Insert; adding at index 3 logs RemoveAt(3) and
            // Insert(3, item).
            UndoManager.LogMethodChange(this, "RemoveAt", new object[] { index }, "Insert", new object[] { index, item });
        }

        private void OnRemoveItemFromList(object item, int index)
        {
            // Mirror of OnAddItemToList: removing the item at index 2 logs Insert(2, item) as the
            // reversing call and RemoveAt(2) as the repeating one.
            UndoManager.LogMethodChange(this, "Insert", new object[] { index, item }, "RemoveAt", new object[] { index });
        }

        #endregion

        #region Constructors

        public UndoableList()
        {
            m_items = new List<T>();
            // Only this constructor turns notifications on; the other two leave
            // NotificationEnabled at false until a caller sets it.
            NotificationEnabled = true;
        }

        public UndoableList(IEnumerable<T> collection)
        {
            m_items = new List<T>(collection);
        }

        public UndoableList(int capacity)
        {
            m_items = new List<T>(capacity);
        }

        #endregion 

        #region Properties
        public int Count
        {
            get
            {
                return this.m_items.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or Sets a value indicating whether realtime notifications are enabled or disabled.
        /// </summary>
        public bool NotificationEnabled { get; set; }

        #endregion

        #region IList implementation

        public T this[int index]
        {
            get
            {
                // Reading past the end yields default(T) instead of throwing; a negative index
                // still reaches List<T> and throws ArgumentOutOfRangeException.
                if (m_items.Count <= index)
                    return default(T);

                return m_items[index];
            }
            set
            {
                // The old item has not been read yet, so the changing event reports default(T) as
                // the replaced value.
                OnCollectionChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, default(T)));
                OnPropertyChanging("Item[]");

                T old;
                using (UndoManager.BeginTransaction())
                {
                    // Setting beyond the end pads with default items, each logged as an add; with
                    // Count 2 and index 4, defaults land at 2, 3 and 4 before slot 4 is replaced.
                    // These padding adds raise no collection events.
                    while (m_items.Count <= index)
                    {
                        T temp = default(T);
                        OnAddItemToList(temp, m_items.Count);
                        m_items.Add(temp);
                    }
                    old = m_items[index];
                    // The replacement is logged as a remove plus an insert at the same index
                    // inside the transaction, so undo restores the old value as one step together
                    // with any padding.
                    OnRemoveItemFromList(old, index);
                    OnAddItemToList(value, index);
                }
                // The actual write happens after the transaction closes, once every undo entry for
                // it is recorded.
                m_items[index] = value;

                OnPropertyChanged("Item[]");
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, old));
            }
        }

        public void Add(T item)
        {
            // Capturing Count before the add gives the index the item will occupy, which both the
            // undo entry and the events report.
            int index = m_items.Count;
            OnAddItemToList(item, index);
            OnCollectionChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
            OnPropertyChanging("Item[]");

            m_items.Add(item);

            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public void Insert(int index, T item)
        {
            // Out-of-range positions are clamped: Insert(-3, x) inserts at 0, and Insert(10, x) on
            // a four-item list appends at 4.
            if (index < 0)
            {
                index = 0;
            }
            else if (index > m_items.Count)
            {
                index = m_items.Count;
            }

            OnAddItemToList(item, index);
            OnCollectionChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
            OnPropertyChanging("Item[]");

            m_items.Insert(index, item);

            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public bool Remove(T item)
        {
            bool itemRemoved = false;

            // Only the first equal item is targeted; if none is found, nothing is logged, no event
            // fires and false is returned.
            int index = m_items.IndexOf(item);
            if (index > -1)
            {
                OnRemoveItemFromList(item, index);
                OnCollectionChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
                OnPropertyChanging("Item[]");

                itemRemoved = m_items.Remove(item);

                OnPropertyChanged("Item[]");
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            }

            return itemRemoved;
        }

        public void RemoveAt(int index)
        {
            // An empty list makes this a silent no-op; otherwise the index is clamped, so
            // RemoveAt(9) on three items removes index 2.
            if (m_items.Count == 0)
                return;

            if (index < 0)
            {
                index = 0;
            }
            else if (index >= m_items.Count)
            {
                index = m_items.Count - 1;
            }

            T item = m_items[index];

            OnRemoveItemFromList(item, index);
            OnCollectionChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            OnPropertyChanging("Item[]");

            m_items.RemoveAt(index);

            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        public bool Move(T source, T target)
        {
            // Both positions are looked up before anything moves. With source at 1 and target at
            // 3, removing the source shifts the target to 2, and the source is then inserted at 3,
            // just after it.
            int sourceIndex = m_items.IndexOf(source);
            int targetIndex = m_items.IndexOf(target);

            using (UndoManager.BeginTransaction())
            {
                OnRemoveItemFromList(source, sourceIndex);
                OnAddItemToList(source, targetIndex);
            }

            OnCollectionChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, source, targetIndex, sourceIndex));
            OnPropertyChanging("Item[]");

            bool itemRemoved = m_items.Remove(source);
            m_items.Insert(targetIndex, source);

            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, source, targetIndex, sourceIndex));

            return itemRemoved;
        }

        public void Clear()
        {
            // Each item is logged as removed from position 0, in list order, inside one
            // transaction, before the list is emptied in a single call.
            using (UndoManager.BeginTransaction())
            {
                for (int index = 0; index < m_items.Count; ++index)
                {
                    OnRemoveItemFromList(m_items[index], 0);
                }
            }

            // Reset events carry no items, so listeners must re-read the list rather than rely on
            // the event arguments.
            OnCollectionChanging(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanging("Item[]");

            m_items.Clear();

            OnPropertyChanged("Item[]");
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            m_items.CopyTo(array, arrayIndex);
        }

        [XmlIgnore]
        public ReadOnlyCollection<T> ReadOnlyList
        {
            get
            {
                // ReadOnlyCollection wraps the inner list rather than copying it, so the view
                // reflects later edits; XmlIgnore keeps XML serialization from writing it out.
                return new ReadOnlyCollection<T>(m_items);
            }
        }

        public bool Contains(T item)
        {
            return m_items.Contains(item);
        }

        public int IndexOf(T item)
        {
            return m_items.IndexOf(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumeration runs over the inner list through UndoableListEnumerator, not through
            // List<T>'s own enumerator.
            return new UndoableListEnumerator<T>(m_items);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion 
    }
}
