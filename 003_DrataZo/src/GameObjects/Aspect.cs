using System;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// One aspect of an actor (graphics, motion or physics): its attributes and its place in the
    /// attribute paths, "&lt;actor&gt;.aspects.&lt;type&gt;".
    /// </summary>
    [Serializable]
    public abstract class Aspect : IType, IAttributeHolder, IPathNode
    {
        protected AttributeList m_attributes;

        [XmlIgnore]
        public abstract string Type { get; }

        /// <summary>
        /// Null on an instance that uses its prototype's attributes of this aspect.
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
            return PathParent.GetPathFromNode() + "." + Type;
        }

        public string GetGUIPathFromNode()
        {
            return PathParent.GetGUIPathFromNode() + "." + char.ToUpperInvariant(Type[0]) + Type.Substring(1);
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
