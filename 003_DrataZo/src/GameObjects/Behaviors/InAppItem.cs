/*
 * Holds one in-app purchase entry as an attribute list whose owner becomes its PathParent through
 * the Attributes setter. CreateDefaultInAppItem builds a fresh entry, DeepClone copies one under a
 * new id, and paths name it "iapitems.<Id>" after its parent's path.
 */
using System;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;
using DrataZo.Undo;

namespace DrataZo.GameObjects.Behaviors
{
    /// <summary>
    /// One entry of an InAppPurchaseRestoreItem behavior: the purchase item to restore ("item") and
    /// the scene to show afterwards ("scene", empty for no change).
    /// </summary>
    [Serializable]
    [XmlRoot("iapitem")]
    [XmlType("iapitem")]
    public class InAppItem : IType, IId, IAttributeHolder, IPathNode
    {
        #region Private Fields

        private AttributeList m_attributes;

        #endregion

        #region Constructor

        public InAppItem()
        {
            // This goes through the setter, so even the empty list is parented to the item.
            Attributes = new AttributeList();
        }

        /// <summary>
        /// A new item with its own id and empty "item" and "scene" text attributes.
        /// </summary>
        public static InAppItem CreateDefaultInAppItem()
        {
            // The id is assigned before the IgnoreChanges scope opens; only the two attribute
            // additions run inside it.
            var inAppItem = new InAppItem { Id = KeyGenerator.GenerateRandomObjectKey() };
            using (UndoManager.IgnoreChanges())
            {
                // The values are stored under the ids "item" and "scene", and both start as empty
                // text.
                inAppItem.Attributes.Add(new TextAttribute { Id = "item", Text = "" });
                inAppItem.Attributes.Add(new TextAttribute { Id = "scene", Text = "" });
            }
            return inAppItem;
        }

        #endregion

        #region Properties

        [XmlIgnore]
        public string Type
        {
            get { return "iapitem"; }
        }

        [XmlAttribute("id")]
        public string Id { get; set; }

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

        #endregion

        #region Cloning

        public InAppItem DeepClone()
        {
            // Unlike Condition.DeepClone, this copy is not built inside UndoManager.IgnoreChanges.
            // The setter parents the cloned list to the new item, and m_attributes must be
            // non-null here.
            return new InAppItem
            {
                Id = KeyGenerator.GenerateRandomObjectKey(),
                Attributes = (AttributeList)m_attributes.DeepClone()
            };
        }

        #endregion

        #region IPathNode

        [XmlIgnore]
        public IPathNode PathParent { get; set; }

        public string GetPathFromNode()
        {
            // Example: with no parent and Id 123456789 the path is "iapitems.123456789".
            return (PathParent != null ? PathParent.GetPathFromNode() + "." : "") + "iapitems." + Id;
        }

        public string GetGUIPathFromNode()
        {
            return (PathParent != null ? PathParent.GetGUIPathFromNode() + "." : "") + "iapitems." + Id;
        }

        public IPathNode GetNodeFromPath(string[] path, int depth)
        {
            // Only "attributes" leads further down; any other segment, or none at all, resolves to
            // the item itself.
            if (depth < path.Length && path[depth] == "attributes")
            {
                return m_attributes.GetNodeFromPath(path, depth + 1);
            }
            return this;
        }

        #endregion
    }
}
