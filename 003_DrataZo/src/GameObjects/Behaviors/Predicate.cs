using System;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;

namespace DrataZo.GameObjects.Behaviors
{
    /// <summary>
    /// The test a condition applies: its value kind (Type: "boolean", "string", "number",
    /// "enumeration"…), the comparison (ConditionType), the mouse state of touch-like conditions and
    /// the operand attributes. The templates are read from BehaviorLibrary/AttributeConditionPredicateXML.
    /// </summary>
    [Serializable]
    [XmlRoot("predicate")]
    public class Predicate : IAttributeHolder, IPathNode
    {
        #region Private Fields

        private AttributeList m_attributes;

        #endregion

        #region Constructor

        public Predicate()
        {
            Attributes = new AttributeList();
        }

        #endregion

        #region Properties

        [XmlAttribute("type")]
        public string Type { get; set; }

        [XmlAttribute("conditionType")]
        public string ConditionType { get; set; }

        [XmlAttribute("mouseState")]
        public string MouseState { get; set; }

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

        /// <summary>
        /// A copy of the same class (a SubjectPredicate stays one) with its own attributes.
        /// </summary>
        public Predicate DeepClone()
        {
            var copy = (Predicate)MemberwiseClone();
            copy.PathParent = null;
            copy.Attributes = (AttributeList)m_attributes.DeepClone();
            return copy;
        }

        #endregion

        #region IPathNode

        [XmlIgnore]
        public IPathNode PathParent { get; set; }

        /// <summary>
        /// The condition's path followed by "predicate" or "subjectPredicate".
        /// </summary>
        public string GetPathFromNode()
        {
            string node = this is SubjectPredicate ? "subjectPredicate" : "predicate";
            return PathParent != null ? PathParent.GetPathFromNode() + "." + node : node;
        }

        public string GetGUIPathFromNode()
        {
            string node = this is SubjectPredicate ? "subjectPredicate" : "predicate";
            return PathParent != null ? PathParent.GetGUIPathFromNode() + "." + node : node;
        }

        public IPathNode GetNodeFromPath(string[] path, int depth)
        {
            if (depth < path.Length && path[depth] == "attributes")
            {
                return m_attributes.GetNodeFromPath(path, depth + 1);
            }
            return this;
        }

        #endregion
    }
}
