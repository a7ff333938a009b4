using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// A width and a height: the real attributes "width" and "height".
    /// </summary>
    [Serializable]
    [XmlRoot("size")]
    public class SizeAttribute : AttributeList
    {
        public SizeAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "size"; }
        }

        [XmlIgnore]
        public RealAttribute Width
        {
            get { return this["width"] as RealAttribute; }
        }

        [XmlIgnore]
        public RealAttribute Height
        {
            get { return this["height"] as RealAttribute; }
        }

        /// <summary>
        /// The children by Id, for bindings made in code.
        /// </summary>
        public Dictionary<string, Attribute> RawSizeAttributes()
        {
            return m_attributes;
        }

        public override Attribute DeepClone()
        {
            return DeepCloneInto(new SizeAttribute());
        }

        public override Attribute ShallowClone()
        {
            return ShallowCloneInto(new SizeAttribute());
        }
    }
}
