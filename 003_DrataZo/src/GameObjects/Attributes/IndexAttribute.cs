/*
 * Tags a whole number as the index of a choice. It inherits IntegerAttribute's text storage, Value
 * parsing and editor, and overrides only the type "index" and the clones.
 */
using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// The index of a choice (a scene, a banner position…).
    /// </summary>
    [Serializable]
    [XmlRoot("index")]
    public class IndexAttribute : IntegerAttribute
    {
        public IndexAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "index"; }
        }

        public override Attribute DeepClone()
        {
            // This is a fresh IndexAttribute rather than the base's IntegerAttribute, so copies
            // keep the "index" type.
            return CopyTo(new IndexAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new IndexAttribute(), false);
        }
    }
}
