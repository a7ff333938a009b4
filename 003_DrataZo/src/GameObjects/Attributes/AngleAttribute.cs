using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// An angle in degrees.
    /// </summary>
    [Serializable]
    [XmlRoot("angle")]
    public class AngleAttribute : RealAttribute
    {
        public AngleAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "angle"; }
        }

        public override Attribute DeepClone()
        {
            return CopyTo(new AngleAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new AngleAttribute(), false);
        }
    }
}
