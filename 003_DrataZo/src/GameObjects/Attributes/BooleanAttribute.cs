/*
 * Holds a true/false value as text. Value parses that text, writes back "true" or "false" through
 * Text, and so goes through the base SetText. In the grid a SimpleExpressionEditor edits it, so an
 * expression can stand in the value's place.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Controls;
using DrataZo.Xaml.Controls;
using DrataZo.Xaml.ExpressionEditor;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// A true/false value, stored as the text "true" or "false".
    /// </summary>
    [Serializable]
    [XmlRoot("boolean")]
    public class BooleanAttribute : Attribute
    {
        public BooleanAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "boolean"; }
        }

        public override string Text
        {
            get { return m_text; }
            set { SetText(value); }
        }

        [XmlIgnore]
        public bool Value
        {
            // The match ignores case, so "True", "TRUE" and "1" read as true. Anything else reads
            // as false, including null, "0", "yes" or an expression.
            get { return String.Equals(m_text, "true", StringComparison.OrdinalIgnoreCase) || m_text == "1"; }
            // Always writes lower case, so a stored "1" becomes "true" once Value is set.
            set { Text = value ? "true" : "false"; }
        }

        /// <summary>
        /// The value, or an expression in its place, in the attribute grid.
        /// </summary>
        public override Control CreateEditor()
        {
            return AttributeGridItem.AskFocusOnClick(new SimpleExpressionEditor() { BoundAttribute = this });
        }

        /// <summary>
        /// Fresh BooleanAttribute targets keep the "boolean" type; the flag passed to CopyTo is
        /// true here and false in ShallowClone.
        /// </summary>
        public override Attribute DeepClone()
        {
            return CopyTo(new BooleanAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new BooleanAttribute(), false);
        }
    }
}
