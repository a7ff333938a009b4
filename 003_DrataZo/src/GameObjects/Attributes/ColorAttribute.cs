using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// A colour: the real attributes "red", "green", "blue" and "alpha", each from 0 to 1.
    /// </summary>
    [Serializable]
    [XmlRoot("color")]
    public class ColorAttribute : AttributeList
    {
        public ColorAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "color"; }
        }

        /// <summary>
        /// The channels by Id, for bindings made in code.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, Attribute> RawColorList
        {
            get { return m_attributes; }
        }

        public override Attribute DeepClone()
        {
            return DeepCloneInto(new ColorAttribute());
        }

        public override Attribute ShallowClone()
        {
            return ShallowCloneInto(new ColorAttribute());
        }
    }
}
