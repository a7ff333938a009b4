using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// How an actor's image is drawn: tileWidth and tileHeight, and the horizontal and vertical
    /// wrap and anchor choices.
    /// </summary>
    [Serializable]
    [XmlRoot("graphics")]
    public class Graphics : Aspect
    {
        [XmlIgnore]
        public override string Type
        {
            get { return "graphics"; }
        }
    }
}
