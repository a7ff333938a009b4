using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// The name of an image resource.
    /// </summary>
    [Serializable]
    [XmlRoot("image")]
    public class ImageAttribute : Attribute
    {
        public ImageAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "image"; }
        }

        public override string Text
        {
            get { return m_text; }
            set { SetText(value); }
        }

        public override Attribute DeepClone()
        {
            return CopyTo(new ImageAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new ImageAttribute(), false);
        }
    }
}
