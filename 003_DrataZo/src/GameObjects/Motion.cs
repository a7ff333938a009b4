using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// How an actor moves: its linear and angular velocity.
    /// </summary>
    [Serializable]
    [XmlRoot("motion")]
    public class Motion : Aspect
    {
        [XmlIgnore]
        public override string Type
        {
            get { return "motion"; }
        }
    }
}
