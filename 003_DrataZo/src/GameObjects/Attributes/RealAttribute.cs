using System;
using System.Xml.Serialization;
using System.Globalization;
using System.Windows.Controls;
using DrataZo.Xaml.Controls;
using DrataZo.Xaml.ExpressionEditor;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// A decimal number, stored as invariant-culture text.
    /// </summary>
    [Serializable]
    [XmlRoot("real")]
    public class RealAttribute : Attribute
    {
        public RealAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "real"; }
        }

        public override string Text
        {
            get { return m_text; }
            set { SetText(value); }
        }

        /// <summary>
        /// 0 when the text is no number (e.g. while an expression stands in its place).
        /// </summary>
        [XmlIgnore]
        public double Value
        {
            get { return Parse(m_text); }
            set { Text = value.ToString(CultureInfo.InvariantCulture); }
        }

        internal static double Parse(string text)
        {
            double value;
            Double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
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
            return CopyTo(new RealAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new RealAttribute(), false);
        }
    }
}
