using System;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// How an actor moves: its linear and angular velocity.
    /// </summary>
    [Serializable]
    [XmlRoot("motion")]
    public class Motion : IType, IAttributeHolder, IPathNode
    {
        private AttributeList m_attributes;

        [XmlIgnore]
        public string Type
        {
            get { return "motion"; }
        }

        /// <summary>
        /// Null on an instance that uses its prototype's motion attributes.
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
            return PathParent.GetPathFromNode() + ".motion";
        }

        public string GetGUIPathFromNode()
        {
            return PathParent.GetGUIPathFromNode() + ".Motion";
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
