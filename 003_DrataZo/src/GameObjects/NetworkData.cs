using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// The keys of the network service a game uses, stored in the project's networkKeys.xml and
    /// handed to the engine.
    /// </summary>
    [Serializable]
    [XmlRoot("networkKeys")]
    public class NetworkData
    {
        [XmlElement("publicKey")]
        public string PublicKey { get; set; }

        [XmlElement("privateKey")]
        public string PrivateKey { get; set; }

        [XmlElement("gameKey")]
        public string GameKey { get; set; }

        [XmlElement("provider")]
        public int Provider { get; set; }
    }
}
