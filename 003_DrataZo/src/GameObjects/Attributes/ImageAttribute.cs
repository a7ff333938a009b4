using System;
using System.Xml.Serialization;
using System.Windows.Controls;
using DrataZo.Xaml.Controls;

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

        /// <summary>
        /// The name of an image dropped on the actor, shown as text.
        /// </summary>
        public override Control CreateEditor()
        {
            return AttributeGridItem.CreateTextDisplay(this);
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
