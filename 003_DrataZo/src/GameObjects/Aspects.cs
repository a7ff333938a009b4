/*
 * Groups an actor's graphics, motion and physics aspects and links each of them back to this
 * object through PathParent. Paths are then built upward: an aspect asks this object for its
 * prefix, and this object asks the actor. Lookups work the other way and dispatch on one path
 * segment to the named aspect. IsNotEmpty tells whether any aspect carries attributes of its own.
 */
using System;
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// An actor's graphics, motion and physics. All three always exist; an instance leaves the
    /// attributes of those it takes from its prototype null.
    /// </summary>
    [Serializable]
    [XmlRoot("aspects")]
    public class Aspects : IType, IPathNode
    {
        private Graphics m_graphics;
        private Motion m_motion;
        private Physics m_physics;

        /// <summary>
        /// Assigning through the properties rather than the fields sets PathParent on each new
        /// aspect; XmlSerializer calls this constructor and then replaces the aspects through the
        /// same setters.
        /// </summary>
        public Aspects()
        {
            Graphics = new Graphics();
            Motion = new Motion();
            Physics = new Physics();
        }

        [XmlIgnore]
        public string Type
        {
            get { return "aspects"; }
        }

        [XmlElement("graphics")]
        public Graphics Graphics
        {
            get { return m_graphics; }
            set
            {
                m_graphics = value;
                // With an actor parent whose path is "self", a graphics attribute path starts
                // "self.aspects.<type>".
                m_graphics.PathParent = this;
            }
        }

        [XmlElement("motion")]
        public Motion Motion
        {
            get { return m_motion; }
            set
            {
                m_motion = value;
                m_motion.PathParent = this;
            }
        }

        [XmlElement("physics")]
        public Physics Physics
        {
            get { return m_physics; }
            set
            {
                m_physics = value;
                m_physics.PathParent = this;
            }
        }

        /// <summary>
        /// True when any of the three holds an attribute.
        /// </summary>
        [XmlIgnore]
        public bool IsNotEmpty
        {
            get { return HasAttributes(m_graphics) || HasAttributes(m_motion) || HasAttributes(m_physics); }
        }

        private static bool HasAttributes(IAttributeHolder aspect)
        {
            // A null list, as on an instance that uses its prototype's attributes, counts as
            // empty, and so does a list with no entries.
            return aspect.Attributes != null && aspect.Attributes.Count > 0;
        }

        #region Traversal

        [XmlIgnore]
        public IPathNode PathParent { get; set; }

        public string GetPathFromNode()
        {
            // PathParent must already be set, as the Actor setter and PostDeserialize do;
            // otherwise this call dereferences null.
            return PathParent.GetPathFromNode() + ".aspects";
        }

        public string GetGUIPathFromNode()
        {
            return PathParent.GetGUIPathFromNode() + ".Aspects";
        }

        public IPathNode GetNodeFromPath(string[] path, int depth)
        {
            if (depth < path.Length)
            {
                // From an actor, the path "aspects.graphics.attributes.x" arrives here at depth 1,
                // and depth 2 goes on to Graphics.
                switch (path[depth])
                {
                    case "graphics":
                        return m_graphics.GetNodeFromPath(path, depth + 1);
                    case "motion":
                        return m_motion.GetNodeFromPath(path, depth + 1);
                    case "physics":
                        return m_physics.GetNodeFromPath(path, depth + 1);
                }
            }

            // A path that ends here or names an unknown aspect resolves to this object itself, not
            // null.
            return this;
        }

        #endregion
    }
}
