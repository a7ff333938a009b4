namespace DrataZo.GameObjects
{
    using System.Xml.Schema;
    using System.ComponentModel;
    using System;
    using System.Xml;
    using System.Xml.Serialization;


    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("table")]
    public class Table {

        private string m_numCols;

        private string m_numRows;

        private string m_name;

        private string m_version;

        private TableColumn[] m_columns;

        private TableRow[] m_rows;

        [System.Xml.Serialization.XmlArrayAttribute(ElementName = "rows", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("row", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = false)]
        public TableRow[] Rows {
            get {
                return this.m_rows;
            }
            set {
                this.OnPropertyChanging("Rows");
                this.m_rows = value;
            }
        }

        [System.Xml.Serialization.XmlArrayAttribute(ElementName = "columns", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [System.Xml.Serialization.XmlArrayItemAttribute("column", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public TableColumn[] Columns {
            get {
                return this.m_columns;
            }
            set {
                this.m_columns = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "version")]
        public string Version {
            get {
                return this.m_version;
            }
            set {
                this.m_version = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "name")]
        public string Name {
            get {
                return this.m_name;
            }
            set {
                this.m_name = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "numRows")]
        public string NumRows {
            get {
                return this.m_numRows;
            }
            set {
                this.m_numRows = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "numCols")]
        public string NumCols {
            get {
                return this.m_numCols;
            }
            set {
                this.m_numCols = value;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if ((handler != null))
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
            }
        }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        protected void OnPropertyChanging(string name)
        {
            System.ComponentModel.PropertyChangingEventHandler handler = this.PropertyChanging;
            if ((handler != null))
            {
                handler(this, new System.ComponentModel.PropertyChangingEventArgs(name));
            }
        }
    }
}
