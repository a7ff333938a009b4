using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// An area, such as a scene camera: the point "origin", the size "size" and, for a camera, the size "trackingArea".
    /// </summary>
    [Serializable]
    [XmlRoot("rectangle")]
    public class RectangleAttribute : AttributeList
    {
        public RectangleAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "rectangle"; }
        }

        public override Attribute DeepClone()
        {
            return DeepCloneInto(new RectangleAttribute());
        }

        public override Attribute ShallowClone()
        {
            return ShallowCloneInto(new RectangleAttribute());
        }
    }
}
