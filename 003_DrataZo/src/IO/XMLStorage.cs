using System;
using System.Diagnostics;
using System.IO;
using DrataZo.Undo;

namespace DrataZo.IO
{
    /// <summary>
    /// Keeps each project object in its own XML file, &lt;path&gt;.xml, written and read through the
    /// Serializer.
    /// </summary>
    public class XMLStorage : Storage
    {
        private static readonly XMLStorage ms_instance = new XMLStorage();

        public static XMLStorage Instance
        {
            get { return ms_instance; }
        }

        /// <summary>
        /// Reading is kept off the undo stack, also on the worker threads that load actors and
        /// scenes. An unreadable file is reported to the trace.
        /// </summary>
        public override bool LoadFile<T>(string filePath, ref T obj)
        {
            try
            {
                using (UndoManager.IgnoreChanges())
                using (var stream = File.OpenRead(XmlPath(filePath)))
                {
                    obj = Serializer.ReadXml<T>(stream);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidOperationException)
            {
                Trace.WriteLine(string.Format("Could not load '{0}': {1}", filePath, e.GetBaseException().Message));
                return false;
            }
        }

        public override void SaveFile<T>(string filePath, T obj)
        {
            using (var writer = new StreamWriter(XmlPath(filePath)))
            {
                Serializer.WriteXml(writer, obj);
            }
        }

        /// <summary>
        /// Most callers name the file without its extension; the actor and scene files come with
        /// it.
        /// </summary>
        private static string XmlPath(string filePath)
        {
            return filePath.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) ? filePath : filePath + ".xml";
        }
    }
}
