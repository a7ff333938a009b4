using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// The name of a music resource.
    /// </summary>
    [Serializable]
    [XmlRoot("music")]
    public class MusicAttribute : Attribute
    {
        public MusicAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "music"; }
        }

        public override string Text
        {
            get { return m_text; }
            set { SetText(value); }
        }

        public override Attribute DeepClone()
        {
            return CopyTo(new MusicAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new MusicAttribute(), false);
        }
    }
}
