using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Behaviors
{
    /// <summary>
    /// How the editor shows a behavior or condition: its name and help text, its library category
    /// (a UXInfoType name), the key of its entry in the application resources (Interface) and the
    /// class of its editor view in DrataZo.BehaviorLibrary (UXClassName). Instances also live in
    /// the application resources, keyed by Interface.
    /// </summary>
    [Serializable]
    [XmlRoot("info")]
    public class UXInfo : ICloneable
    {
        [XmlAttribute("displayName")]
        public string DisplayName { get; set; }

        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlAttribute("interface")]
        public string Interface { get; set; }

        [XmlAttribute("uxClassName")]
        public string UXClassName { get; set; }

        [XmlAttribute("description")]
        public string Description { get; set; }

        /// <summary>
        /// All members are strings, so a member-wise copy is a full copy.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
