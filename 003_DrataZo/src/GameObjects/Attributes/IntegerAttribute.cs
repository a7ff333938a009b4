using System;
using System.Xml.Serialization;
using System.Globalization;
using System.Windows.Controls;
using DrataZo.Xaml.Controls;
using DrataZo.Xaml.ExpressionEditor;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// A whole number, stored as invariant-culture text.
    /// </summary>
    [Serializable]
    [XmlRoot("integer")]
    public class IntegerAttribute : Attribute
    {
        public IntegerAttribute()
        {
        }

        public IntegerAttribute(string name) : base(name)
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "integer"; }
        }

        public override string Text
        {
            get { return m_text; }
            set { SetText(value); }
        }

        /// <summary>
        /// A decimal text is cut to its whole part; text that is no number reads as 0.
        /// </summary>
        [XmlIgnore]
        public int Value
        {
            get { return (int)RealAttribute.Parse(m_text); }
            set { Text = value.ToString(CultureInfo.InvariantCulture); }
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
            return CopyTo(new IntegerAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new IntegerAttribute(), false);
        }
    }
}
