using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// The name of a sound resource.
    /// </summary>
    [Serializable]
    [XmlRoot("sound")]
    public class SoundAttribute : Attribute
    {
        public SoundAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "sound"; }
        }

        public override string Text
        {
            get { return m_text; }
            set { SetText(value); }
        }

        public override Attribute DeepClone()
        {
            return CopyTo(new SoundAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new SoundAttribute(), false);
        }
    }
}
