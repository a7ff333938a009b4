/*
 * Maps a table column element to an object through XmlSerializer, reading and writing its id, name
 * and type as attributes of that element. Each property keeps the string in its backing field
 * unchanged, so a missing attribute leaves null.
 */
namespace DrataZo.GameObjects
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// A &lt;column&gt; of the native table XML, beside TableRow: its id, title and column type.
    /// </summary>
    [Serializable]
    [XmlRoot("tableColumn")]
    public class TableColumn {

        private string m_id;

        private string m_name;

        private string m_type;

        [XmlAttribute(AttributeName = "id")]
        public string Id {
            get {
                return this.m_id;
            }
            set {
                this.m_id = value;
            }
        }

        [XmlAttribute(AttributeName = "name")]
        public string Name {
            get {
                return this.m_name;
            }
            set {
                this.m_name = value;
            }
        }

        /// <summary>
        /// The column type stays raw text; nothing here checks it against known types.
        /// </summary>
        [XmlAttribute(AttributeName = "type")]
        public string Type {
            get {
                return this.m_type;
            }
            set {
                this.m_type = value;
            }
        }
    }
}
