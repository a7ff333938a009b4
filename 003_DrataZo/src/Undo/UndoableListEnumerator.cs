using System.Collections;
using System.Collections.Generic;

namespace DrataZo.Undo
{
    /// <summary>
    /// Enumerates a copy of the list taken when the enumeration starts, so a loop may change the
    /// list (add, remove, undo) without breaking the enumeration.
    /// </summary>
    public class UndoableListEnumerator<T> : IEnumerator<T>
    {
        private readonly T[] m_items;
        private int m_index = -1;

        public UndoableListEnumerator(List<T> items)
        {
            m_items = items.ToArray();
        }

        public T Current
        {
            get { return m_items[m_index]; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public bool MoveNext()
        {
            if (m_index < m_items.Length)
            {
                m_index++;
            }
            return m_index < m_items.Length;
        }

        public void Reset()
        {
            m_index = -1;
        }

        public void Dispose()
        {
        }
    }
}
