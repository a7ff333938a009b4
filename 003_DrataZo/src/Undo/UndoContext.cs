/*
 * Snapshots objects as XML for undo. UndoContext holds the snapshots of one undoable event, keyed
 * by each object's undo key. RestoreAll asks UndoRegistry for the live object behind each key,
 * then has its ObjectState deserialize a replacement and pass it to RevertTo. Archive moves
 * snapshots above a size threshold out of memory into temp files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DrataZo.GameObjects;

namespace DrataZo.Undo
{
	/// <summary>
	/// This class represents a dehydrated version of obects that can be
	/// rehydrated using xml serialization.
	/// </summary>
	class ObjectState
	{
		private Type m_objectType;
        private Stream m_objectStream;
		public bool IsArchived { get; set; }
        public string ObjectKey { get; set; }
        public long Size { get; private set; }


		/// <summary>
		/// Serializes the object as XML into a fresh memory stream and records its byte length as
		/// Size. The empty namespace map keeps the output free of xmlns declarations.
		/// </summary>
		public void Store(object storedObject, string key)
		{
			ObjectKey = key;
			m_objectType = storedObject.GetType();
            m_objectStream = new MemoryStream();
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            XmlSerializer ser = new XmlSerializer(m_objectType);
            ser.Serialize(m_objectStream, storedObject, ns);
		    Size = m_objectStream.Length;
            IsArchived = false;
		}

		public void Restore(IUndoable storedObject)
		{
			if (m_objectStream != null)
			{
			    // For a list, the registry stays active during deserialization, and the rebuilt
			    // list is then removed from the registry by its key. Any other object is rebuilt
			    // with the registry paused, so Register skips it. Both pauses are lifted before
			    // RevertTo runs on the live object.
			    bool shouldPause = !(storedObject is IUndoableList);
			    m_objectStream.Seek(0, SeekOrigin.Begin);
                XmlSerializer ser = new XmlSerializer(storedObject.GetType(), "");
				if (shouldPause)
				{
					UndoRegistry.Instance.Paused = true;
				}
				UndoManager.Instance.Paused = true;
				object replacementObject = ser.Deserialize(m_objectStream);
				var deserialized = replacementObject as PostDeserializable;
				if(deserialized != null)
				{
					deserialized.PostDeserialize();	
				}
				if (!shouldPause)
			    {
			        UndoRegistry.Instance.UnRegister((IUndoable) replacementObject);
			    }
			    UndoManager.Instance.Paused = false;
				UndoRegistry.Instance.Paused = false;
				storedObject.RevertTo(replacementObject);
			    // For an archived state this also deletes the temp file, because the file was
			    // opened with DeleteOnClose.
			    m_objectStream.Close();
			}
		}

        public void Archive()
        {
            string path = Path.GetTempPath();
            // For example, key 482913 with Size 2048 gives a file in the temp folder named with
            // this instance's hash code, then 4829132048.undo.
            string str = String.Concat(path, GetHashCode(), ObjectKey, Size, ".undo");
            if (!IsArchived)
            {
                var fs = new FileStream(str, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
                MemoryStream ms = m_objectStream as MemoryStream;
                if (ms != null)
                {
                    ms.WriteTo(fs);
                    ms.Dispose();
                    m_objectStream = fs;
                }
            }
            IsArchived = true;
        }
	}

	/// <summary>
	/// This class essentially represents the undoable event.  It contains
	/// a collection of dehydrated objects that can be rehydrated with the method below.
	/// </summary>
	class UndoContext
	{
        private readonly List<ObjectState> m_objectStates = new List<ObjectState>();

        public UndoContext()
        {
            TotalSize = 0;
        }

	    public int StateCount { get { return m_objectStates.Count; } }
        public long TotalSize { get; private set; }
        public bool IsArchived { get; private set; }

		public void Store(IUndoable undoableObject)
		{
			// A key already present is ignored, so the first snapshot of an object within one
			// event is the one kept. New states go to the front, so RestoreAll visits them newest
			// first.
			var state = m_objectStates.Find((ObjectState p) => p.ObjectKey == undoableObject.UndoKey);
            if (state == null)
            {
                ObjectState newObjectState = new ObjectState();
                newObjectState.Store(undoableObject, undoableObject.UndoKey);
                m_objectStates.Insert(0, newObjectState);
                TotalSize += newObjectState.Size;
            }
		}

		public void RestoreAll()
		{
		    foreach (ObjectState objectState in m_objectStates)
		    {
                IUndoable obj = UndoRegistry.Instance.GetObject(objectState.ObjectKey);
                objectState.Restore(obj);
		    }
		}

	    public void Archive(int sizeThreshold)
	    {
            foreach (ObjectState objectState in m_objectStates)
            {
                // With a threshold of 1024, a 5000-byte state moves to a temp file, while an
                // 800-byte state stays in memory.
                if (objectState.Size > sizeThreshold && !objectState.IsArchived)
                {
                    objectState.Archive();
                }
            }
	        IsArchived = true;
	    }
	}
}
