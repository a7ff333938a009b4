using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// One column of a table row that a behavior changes: its first child is the text that selects the column, its second the text of the new value.
    /// </summary>
    [Serializable]
    [XmlRoot("tableColumn")]
    public class TableColumnAttribute : ArrayAttribute
    {
        public TableColumnAttribute()
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "tableColumn"; }
        }

        [XmlIgnore]
        public TextAttribute ColumnSelection
        {
            get { return this[0] as TextAttribute; }
            set { SetChild(0, value); }
        }

        [XmlIgnore]
        public TextAttribute ColumnValue
        {
            get { return this[1] as TextAttribute; }
            set { SetChild(1, value); }
        }

        /// <summary>
        /// Puts the attribute in the place of the child at index (appending when there is none).
        /// </summary>
        private void SetChild(int index, TextAttribute attribute)
        {
            var old = this[index];
            if (old == attribute)
            {
                return;
            }
            using (Undo.UndoManager.BeginTransaction())
            {
                if (old != null)
                {
                    RemoveAttribute(old.Id);
                }
                if (attribute != null)
                {
                    Add(attribute, Math.Min(index, Count));
                }
            }
        }

        public override Attribute DeepClone()
        {
            return DeepCloneInto(new TableColumnAttribute());
        }

        public override Attribute ShallowClone()
        {
            return ShallowCloneInto(new TableColumnAttribute());
        }
    }
}
