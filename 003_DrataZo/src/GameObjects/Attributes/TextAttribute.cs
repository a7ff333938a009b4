/*
 * Holds a text value under the type "text" and picks its grid editor by where the attribute sits.
 * An actor's tags get a TagBox; any other text gets a SimpleExpressionEditor.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Controls;
using DrataZo.Xaml.Controls;
using DrataZo.Xaml.ExpressionEditor;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// A text value.
    /// </summary>
    [Serializable]
    [XmlRoot("text")]
    public class TextAttribute : Attribute
    {
        public TextAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "text"; }
        }

        public override string Text
        {
            get { return m_text; }
            set { SetText(value); }
        }

        /// <summary>
        /// An actor's tags are ticked from the project's tag list; other text is edited as an
        /// expression.
        /// </summary>
        public override Control CreateEditor()
        {
            // Only an attribute with the id "tags" whose parent's parent is an Actor gets the
            // TagBox. A "tags" text anywhere else, or one not yet linked to a parent, falls
            // through. The null check keeps the second PathParent step from failing.
            if (Id == "tags" && PathParent != null && PathParent.PathParent is Actor)
            {
                return new TagBox() { DataContext = this };
            }
            // Like the number attributes, plain text is wrapped by AskFocusOnClick.
            return AttributeGridItem.AskFocusOnClick(new SimpleExpressionEditor() { BoundAttribute = this });
        }

        public override Attribute DeepClone()
        {
            // Clones start from a new TextAttribute, so the copy keeps the "text" type.
            return CopyTo(new TextAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new TextAttribute(), false);
        }
    }
}
