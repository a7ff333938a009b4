using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// Refers to a prototype actor or a scene by its Id. The game keeps lists of these in
    /// &lt;prototypes&gt; and &lt;scenes&gt;; the objects themselves live in their own files.
    /// </summary>
    [Serializable]
    public class Reference : IId
    {
        public Reference()
        {
        }

        public Reference(string id)
        {
            Id = id;
        }

        [XmlAttribute("id")]
        public string Id { get; set; }
    }
}
