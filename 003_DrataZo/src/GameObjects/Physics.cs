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
    public class Physics : Aspect
    {
        [XmlIgnore]
        public override string Type
        {
            get { return "physics"; }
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
    }
}
