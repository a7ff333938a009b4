/*
 * Gives a position as a group of child attributes with the ids "x" and "y", which the X and Y
 * properties read. The type is "point", and clones are built into a new PointAttribute through
 * AttributeList's DeepCloneInto and ShallowCloneInto.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// A position: the real attributes "x" and "y".
    /// </summary>
    [Serializable]
    [XmlRoot("point")]
    public class PointAttribute : AttributeList
    {
        public PointAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "point"; }
        }

        [XmlIgnore]
        public RealAttribute X
        {
            // The as cast yields null when the "x" child is not a RealAttribute, so check the
            // result before reading its Value.
            get { return this["x"] as RealAttribute; }
        }

        [XmlIgnore]
        public RealAttribute Y
        {
            get { return this["y"] as RealAttribute; }
        }

        public override Attribute DeepClone()
        {
            // Passing a new PointAttribute, not a plain AttributeList, keeps the "point" type and
            // these accessors on the copy.
            return DeepCloneInto(new PointAttribute());
        }

        public override Attribute ShallowClone()
        {
            return ShallowCloneInto(new PointAttribute());
        }
    }
}
