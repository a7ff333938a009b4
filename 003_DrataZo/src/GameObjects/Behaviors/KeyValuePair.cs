using System;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;

namespace DrataZo.GameObjects.Behaviors
{
    /// <summary>
    /// A typed, keyed group of attributes; exported to JSON as "keyvaluepair".
    /// </summary>
    [Serializable]
    [XmlRoot("keyvaluepair")]
    public class KeyValuePair
    {
        public KeyValuePair()
        {
            Attributes = new AttributeList();
        }

        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlElement("attributes")]
        public AttributeList Attributes { get; set; }
    }
}
