using System;
using System.Collections.Generic;
using System.Linq;
using DrataZo.GameObjects;

namespace DrataZo.Undo
{
    class UndoRegistry
	{
	    private static readonly UndoRegistry m_instance = new UndoRegistry();
		public static UndoRegistry Instance { get { return m_instance; } }

	    readonly Dictionary<string, IUndoable> m_allObjects = new Dictionary<string, IUndoable>();

		// when rehydrating an object, we need to pause the registry since we don't want
		// to register those objects.
		public bool Paused { get; set; }

	    public void Register(IUndoable obj)
	    {
            if (!Paused)
            {
                // While paused the object gets no new key and no event handlers.
                obj.UndoKey = GenerateRandomObjectKey();
                m_allObjects.Add(obj.UndoKey, obj);
                UndoManager.Instance.RegisterEventHandlers(obj);
            }
	    }

        public void UnRegister(IUndoable obj)
        {
            m_allObjects.Remove(obj.UndoKey);
        }

        /// <summary>
        /// Called to unregister everything if the user does a file->new
        /// </summary>
        public void UnRegisterAll()
        {
            m_allObjects.Clear();
        }

	    public IUndoable GetObject(string key)
		{
			IUndoable res;
			// An unknown key yields null rather than an exception.
			m_allObjects.TryGetValue(key, out res);
            return res;
		}

        public string GenerateRandomObjectKey()
        {
            string ranKey;
            Random ran = new Random();
            do
            {
                // The upper bound is exclusive, so keys run 100000 to 999998; the loop retries
                // until the key is unused, which keeps Add from throwing.
                ranKey = ran.Next(100000, 999999).ToString();
            } while (m_allObjects.Keys.Contains(ranKey));
            return ranKey;
        }
	}
}
