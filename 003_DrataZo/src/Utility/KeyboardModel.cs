using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace DrataZo.Utility
{
    /// <summary>
    /// The keyboard state of the editor's windows, fed by their preview key handlers: which keys
    /// are held, the library item keyboard commands act on, and a text box that takes the name of
    /// the next key pressed (the Key condition's key field).
    /// </summary>
    public class KeyboardModel
    {
        private static readonly KeyboardModel s_instance = new KeyboardModel();

        private readonly HashSet<Key> m_pressedKeys = new HashSet<Key>();

        public static KeyboardModel Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// The library item (tree, selection group) that has the keyboard, or null.
        /// </summary>
        public object LibraryItem { get; set; }

        /// <summary>
        /// While set, each key pressed is written into this box by name instead of reaching the
        /// editor.
        /// </summary>
        public TextBox Target { get; set; }

        /// <summary>
        /// True while the key is held down.
        /// </summary>
        public bool Check(Key key)
        {
            return m_pressedKeys.Contains(key);
        }

        public void KeyboardModel_KeyPressed(object sender, KeyEventArgs e)
        {
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            m_pressedKeys.Add(key);
            if (Target != null)
            {
                Target.Text = key.ToString().ToLowerInvariant();
                e.Handled = true;
            }
        }

        public void KeyboardModel_KeyReleased(object sender, KeyEventArgs e)
        {
            m_pressedKeys.Remove(e.Key == Key.System ? e.SystemKey : e.Key);
        }

        /// <summary>
        /// Forgets the held keys, whose key-up events a blocking drag swallows.
        /// </summary>
        public void Clear()
        {
            m_pressedKeys.Clear();
        }

        /// <summary>
        /// Forgets the held keys and what the keys act on, as when the project is unloaded.
        /// </summary>
        public void ResetHandlers()
        {
            Clear();
            LibraryItem = null;
            Target = null;
        }
    }
}
