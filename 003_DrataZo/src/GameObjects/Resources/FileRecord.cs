using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Resources
{
    /// <summary>
    /// A file in the project folder: its name and its size in bytes, both as text.
    /// </summary>
    [Serializable]
    public class FileRecord : IType, IName
    {
        [XmlIgnore]
        public string Type
        {
            get { return "file"; }
        }

        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("size")]
        public string Size { get; set; }
    }
}
