/*
 * Holds one condition of a behavior: the event it answers to, an attribute list and up to two
 * predicates. Each child takes the condition as its PathParent through the property setters, so
 * any child's path runs through this condition. DeepClone copies the children under a fresh id.
 * GetNodeFromPath walks a split path down into the attributes or either predicate, and path
 * strings add "conditions.<Id>" after the parent's path.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;
using DrataZo.Undo;

namespace DrataZo.GameObjects.Behaviors
{
    /// <summary>
    /// A test of a rule or loop behavior: the event it waits for (EventType), its attributes
    /// ("name"…), its predicate and, for expression conditions, the left-hand subject predicate.
    /// Info.UXClassName names its editor view in DrataZo.BehaviorLibrary.Conditions.
    /// </summary>
    [Serializable]
    [XmlRoot("condition")]
    [XmlType("condition")]
    public class Condition : IType, IId, IAttributeHolder, IPathNode
    {
        #region Private Fields

        private AttributeList m_attributes;

        private Predicate m_predicate;

        private SubjectPredicate m_subjectPredicate;

        #endregion

        #region Constructor

        public Condition()
        {
            // This goes through the setter rather than the field, so even the empty list starts
            // parented to this condition.
            Attributes = new AttributeList();
        }

        #endregion

        #region Library

        /// <summary>
        /// The built-in condition templates, read once from the editor's library data.
        /// </summary>
        public static List<Condition> AllConditions
        {
            get { return Behavior.BuiltInLibrary.Conditions; }
        }

        #endregion

        #region Properties

        [XmlIgnore]
        public string Type
        {
            get { return "condition"; }
        }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("eventType")]
        public string EventType { get; set; }

        [XmlElement("info")]
        public UXInfo Info { get; set; }

        [XmlElement("attributes")]
        public AttributeList Attributes
        {
            get { return m_attributes; }
            set
            {
                m_attributes = value;
                // Null is stored here but left unparented. DeepClone and an "attributes" path
                // lookup read m_attributes with no check, so the list must be set before those
                // run.
                if (m_attributes != null)
                {
                    m_attributes.PathParent = this;
                }
            }
        }

        [XmlElement("predicate")]
        public Predicate Predicate
        {
            get { return m_predicate; }
            set
            {
                // Both predicates are optional: a null is kept as it is, and the clone and path
                // lookup test for it.
                m_predicate = value;
                if (m_predicate != null)
                {
                    m_predicate.PathParent = this;
                }
            }
        }

        [XmlElement("subjectPredicate")]
        public SubjectPredicate SubjectPredicate
        {
            get { return m_subjectPredicate; }
            set
            {
                m_subjectPredicate = value;
                if (m_subjectPredicate != null)
                {
                    m_subjectPredicate.PathParent = this;
                }
            }
        }

        #endregion

        #region Cloning

        /// <summary>
        /// A copy with a new id and its own attributes and predicates; Info is shared.
        /// </summary>
        public Condition DeepClone()
        {
            // The whole copy, including each cloned child and its reparenting, is built inside the
            // UndoManager.IgnoreChanges scope.
            using (UndoManager.IgnoreChanges())
            {
                // The initializer runs the property setters, so each cloned child takes the new
                // condition as its PathParent. The new Id differs from every key KeyGenerator has
                // issued since its last ClearKeys.
                return new Condition
                {
                    Id = KeyGenerator.GenerateRandomObjectKey(),
                    EventType = EventType,
                    Info = Info,
                    Attributes = (AttributeList)m_attributes.DeepClone(),
                    Predicate = m_predicate != null ? m_predicate.DeepClone() : null,
                    SubjectPredicate = m_subjectPredicate != null ? (SubjectPredicate)m_subjectPredicate.DeepClone() : null
                };
            }
        }

        #endregion

        #region IPathNode

        [XmlIgnore]
        public IPathNode PathParent { get; set; }

        public string GetPathFromNode()
        {
            // Example: with no parent and Id 123456789 the path is "conditions.123456789"; under a
            // parent whose path is P it is "P.conditions.123456789".
            return (PathParent != null ? PathParent.GetPathFromNode() + "." : "") + "conditions." + Id;
        }

        public string GetGUIPathFromNode()
        {
            return (PathParent != null ? PathParent.GetGUIPathFromNode() + "." : "") + "conditions." + Id;
        }

        public IPathNode GetNodeFromPath(string[] path, int depth)
        {
            // depth indexes the first segment after this condition's own. When depth is past the
            // end, the condition itself is the target.
            if (depth < path.Length)
            {
                if (path[depth] == "attributes")
                {
                    return m_attributes.GetNodeFromPath(path, depth + 1);
                }
                // Example: ["predicate", "attributes", "x"] at depth 0 passes depth 1 to the
                // predicate, which hands "x" at depth 2 to its attribute list.
                if (path[depth] == "predicate" && m_predicate != null)
                {
                    return m_predicate.GetNodeFromPath(path, depth + 1);
                }
                if (path[depth] == "subjectPredicate" && m_subjectPredicate != null)
                {
                    return m_subjectPredicate.GetNodeFromPath(path, depth + 1);
                }
            }
            // An unknown segment, or "predicate" or "subjectPredicate" with no such child,
            // resolves to the condition itself rather than to null.
            return this;
        }

        #endregion
    }
}
