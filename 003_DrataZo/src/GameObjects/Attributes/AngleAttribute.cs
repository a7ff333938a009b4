/*
 * Marks a real number as an angle in degrees. It keeps RealAttribute's invariant-culture text and
 * Value parsing, and changes only three things: the type tag "angle", a dial editor bound to this
 * attribute, and clones that keep the angle type.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Controls;
using DrataZo.Xaml.Controls;
using DrataZo.Xaml.ExpressionEditor;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// An angle in degrees.
    /// </summary>
    [Serializable]
    [XmlRoot("angle")]
    public class AngleAttribute : RealAttribute
    {
        public AngleAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "angle"; }
        }

        /// <summary>
        /// The expression editor with its dial.
        /// </summary>
        public override Control CreateEditor()
        {
            // AskFocusOnClick wraps the editor before it goes into the grid, as the other
            // expression-edited attributes do.
            return AttributeGridItem.AskFocusOnClick(new AngleExpressionEditor() { BoundAngle = this });
        }

        public override Attribute DeepClone()
        {
            // This starts from a new AngleAttribute. RealAttribute's own clones would yield a
            // RealAttribute, and the copy would lose the "angle" type.
            return CopyTo(new AngleAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new AngleAttribute(), false);
        }
    }
}
