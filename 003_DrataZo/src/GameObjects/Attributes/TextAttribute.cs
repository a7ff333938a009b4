using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// A text value.
    /// </summary>
    [Serializable]
    [XmlRoot("text")]
    public class TextAttribute : Attribute
    {
        public TextAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "text"; }
        }

        public override string Text
        {
            get { return m_text; }
            set { SetText(value); }
        }

        public override Attribute DeepClone()
        {
            return CopyTo(new TextAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new TextAttribute(), false);
        }
    }
}
