using System;
using System.Xml.Serialization;
using System.Windows.Controls;
using DrataZo.Xaml.Controls;
using DrataZo.Xaml.ExpressionEditor;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// One choice of a list of choices, stored as the choice's index in the text ("0" for the first).
    /// </summary>
    [Serializable]
    [XmlRoot("enumeration")]
    public class EnumerationAttribute : Attribute
    {
        public EnumerationAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "enumeration"; }
        }

        public override string Text
        {
            get { return m_text; }
            set { SetText(value); }
        }

        /// <summary>
        /// The value, or an expression in its place, in the attribute grid.
        /// </summary>
        public override Control CreateEditor()
        {
            return AttributeGridItem.AskFocusOnClick(new SimpleExpressionEditor() { BoundAttribute = this });
        }

        public override Attribute DeepClone()
        {
            return CopyTo(new EnumerationAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new EnumerationAttribute(), false);
        }
    }
}
