namespace DrataZo.GameObjects
{
    using System.Xml.Schema;
    using System.ComponentModel;
    using System;
    using System.Xml;
    using System.Xml.Serialization;


    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute("tableRow")]
    public class TableRow {

        private string m_id;

        private string m_name;

        [System.Xml.Serialization.XmlAttributeAttribute(AttributeName = "id")]
        public string Id {
            get {
                return this.m_id;
            }
            set {
                this.m_id = value;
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
