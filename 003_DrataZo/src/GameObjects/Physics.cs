using System;
using System.IO;
using Microsoft.Win32;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// How an actor collides: density, friction, bounciness, whether it moves or rotates, and its
    /// collision shape.
    /// </summary>
    [Serializable]
    [XmlRoot("physics")]
    public class Physics : IType, IAttributeHolder, IPathNode
    {
        private AttributeList m_attributes;

        [XmlIgnore]
        public string Type
        {
            get { return "physics"; }
        }

        /// <summary>
        /// Null on an instance that uses its prototype's physics attributes.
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

        #region Custom Collision

        /// <summary>
        /// Asks for a file of custom collision data and keeps its text in the
        /// "customCollisionData" attribute; cancelling reverts the collision type instead.
        /// </summary>
        public void ImportCustomCollisionData()
        {
            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog() != true)
            {
                RevertCollisionType();
                return;
            }

            if (m_attributes == null)
            {
                Attributes = new AttributeList();
            }

            var data = m_attributes["customCollisionData"];
            if (data == null)
            {
                data = new TextAttribute { Id = "customCollisionData" };
                m_attributes.Add(data);
            }
            data.Text = File.ReadAllText(dialog.FileName);
        }

        /// <summary>
        /// Sets the "collisionShape" choice back to the first shape.
        /// </summary>
        public void RevertCollisionType()
        {
            var shape = m_attributes != null ? m_attributes["collisionShape"] : null;
            if (shape != null)
            {
                shape.Text = "0";
            }
        }

        #endregion

        #region Traversal

        [XmlIgnore]
        public IPathNode PathParent { get; set; }

        public string GetPathFromNode()
        {
            return PathParent.GetPathFromNode() + ".physics";
        }

        public string GetGUIPathFromNode()
        {
            return PathParent.GetGUIPathFromNode() + ".Physics";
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
