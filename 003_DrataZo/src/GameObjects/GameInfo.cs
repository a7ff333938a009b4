using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// The project's info.xml: the editor and player-framework versions the project was saved
    /// with.
    /// </summary>
    [Serializable]
    [XmlRoot("info")]
    public class GameInfo : IType, IGSCVersion, IPGFVersion
    {
        [XmlIgnore]
        public string Type
        {
            get { return "info"; }
        }

        [XmlAttribute("GSCVersion")]
        public string GSCVersion { get; set; }

        [XmlAttribute("PGFVersion")]
        public string PGFVersion { get; set; }
    }
}
