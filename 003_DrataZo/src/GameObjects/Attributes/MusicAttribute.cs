/*
 * Holds the name of a music resource as plain text under the type "music". The grid shows this
 * name as text from AttributeGridItem.CreateTextDisplay, not in an expression editor.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Controls;
using DrataZo.Xaml.Controls;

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
            // The setter hands the text straight to SetText, with no parsing or check of the name.
            set { SetText(value); }
        }

        /// <summary>
        /// The name of a music, shown as text.
        /// </summary>
        public override Control CreateEditor()
        {
            return AttributeGridItem.CreateTextDisplay(this);
        }

        public override Attribute DeepClone()
        {
            // Clones start from a new MusicAttribute so they keep the "music" type. The flag
            // passed to CopyTo is true here and false in ShallowClone.
            return CopyTo(new MusicAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new MusicAttribute(), false);
        }
    }
}
