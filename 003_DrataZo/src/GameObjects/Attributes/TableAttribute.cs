using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// Stands for one table of the game: the table's Id is this attribute's Id, and the table is saved as &lt;Id&gt;.xml in the project's tables folder.
    /// </summary>
    [Serializable]
    [XmlRoot("table")]
    public class TableAttribute : Attribute
    {
        public TableAttribute()
        {
        }

        public TableAttribute(string name) : base(name)
        {
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "table"; }
        }

        public override string Text
        {
            get { return m_text; }
            set { SetText(value); }
        }

        public override Attribute DeepClone()
        {
            return CopyTo(new TableAttribute(), true);
        }

        public override Attribute ShallowClone()
        {
            return CopyTo(new TableAttribute(), false);
        }
    }
}
