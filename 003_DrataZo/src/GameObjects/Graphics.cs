using System;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// How an actor's image is drawn: tileWidth and tileHeight, and the horizontal and vertical
    /// wrap and anchor choices.
    /// </summary>
    [Serializable]
    [XmlRoot("graphics")]
    public class Graphics : IType, IAttributeHolder, IPathNode
    {
        private AttributeList m_attributes;

        [XmlIgnore]
        public string Type
        {
            get { return "graphics"; }
        }

        /// <summary>
        /// Null on an instance that uses its prototype's graphics attributes.
        /// </summary>
        [XmlElement("attributes")]
        public AttributeList Attributes
        {
            get { return m_attributes; }
            set
            {
                m_attributes = value;
                if (m_attributes != null)
                {
                    m_attributes.PathParent = this;
                }
            }
        }

        #region Traversal

        [XmlIgnore]
        public IPathNode PathParent { get; set; }

        public string GetPathFromNode()
        {
            return PathParent.GetPathFromNode() + ".graphics";
        }

        public string GetGUIPathFromNode()
        {
            return PathParent.GetGUIPathFromNode() + ".Graphics";
        }

        public IPathNode GetNodeFromPath(string[] path, int depth)
        {
            if (depth < path.Length && path[depth] == "attributes" && m_attributes != null)
            {
                return m_attributes.GetNodeFromPath(path, depth + 1);
            }

            return this;
        }

        #endregion
    }
}
