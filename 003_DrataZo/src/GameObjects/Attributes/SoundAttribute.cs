/*
 * Holds the name of a sound resource as plain text under the type "sound". The grid shows this
 * name as text from AttributeGridItem.CreateTextDisplay, not in an expression editor.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Controls;
using DrataZo.Xaml.Controls;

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
            // The setter hands the text straight to SetText, with no parsing or check of the name.
            set { SetText(value); }
        }

        /// <summary>
        /// The name of a sound, shown as text.
        /// </summary>
        public override Control CreateEditor()
        {
            return AttributeGridItem.CreateTextDisplay(this);
        }

        public override Attribute DeepClone()
        {
            // Clones start from a new SoundAttribute so they keep the "sound" type. The flag
            // passed to CopyTo is true here and false in ShallowClone.
            return CopyTo(new SoundAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new SoundAttribute(), false);
        }
    }
}
