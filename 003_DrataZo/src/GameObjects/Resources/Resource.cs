using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Resources
{
    /// <summary>
    /// A file of the project's assets (image, sound, music or font), known by its name and the
    /// record of its file in the project folder.
    /// </summary>
    [Serializable]
    public abstract class Resource : IType, IName
    {
        protected string m_type;
        protected FileRecord m_file;

        [XmlIgnore]
        public abstract string Type { get; }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlElement("file")]
        public FileRecord FileRecord
        {
            get { return m_file; }
            set { m_file = value; }
        }

        /// <summary>
        /// The last line a conversion tool wrote about this resource.
        /// </summary>
        [XmlIgnore]
        public string ErrorOutput { get; set; }
    }
}
