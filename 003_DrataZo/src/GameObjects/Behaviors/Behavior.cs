using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;
using DrataZo.Undo;
using Attribute = DrataZo.GameObjects.Attributes.Attribute;

namespace DrataZo.GameObjects.Behaviors
{
    /// <summary>
    /// One behavior of an actor: its engine class (Class: "RuleBehavior", "CompoundBehavior",
    /// "TimerBehavior"…), its attributes ("name" and what its editor view reads and writes), and,
    /// by class, its conditions, child behaviors, else behaviors or in-app items. Info tells how the
    /// editor shows it. The built-in templates come from BehaviorLibrary/BehaviorLibrary.xml; the
    /// custom ones are files in the project's behaviors folder.
    /// </summary>
    [Serializable]
    [XmlRoot("behavior")]
    [XmlType("behavior")]
    public class Behavior : IType, IId, IAttributeHolder, IPathNode, PostDeserializable
    {
        #region Library File

        /// <summary>
        /// The root of the built-in library file: every behavior and condition template.
        /// </summary>
        [XmlRoot("library")]
        public class Library
        {
            [XmlElement("behavior")]
            public List<Behavior> Behaviors = new List<Behavior>();

            [XmlElement("condition")]
            public List<Condition> Conditions = new List<Condition>();
        }

        #endregion

        #region Private Fields

        private const string LibraryResource = "BehaviorLibrary/BehaviorLibrary.xml";

        private static Library ms_library;

        private static readonly List<Behavior> ms_customBehaviors = new List<Behavior>();

        private AttributeList m_attributes;

        private UndoableList<Condition> m_conditions = new UndoableList<Condition>();

        private readonly UndoableList<Behavior> m_behaviors = new UndoableList<Behavior>();

        private readonly UndoableList<Behavior> m_elseBehaviors = new UndoableList<Behavior>();

        private readonly UndoableList<InAppItem> m_inAppItems = new UndoableList<InAppItem>();

        #endregion

        #region Constructor

        public Behavior()
        {
            Enabled = true;
            Attributes = new AttributeList();
        }

        #endregion

        #region Library

        /// <summary>
        /// Read on first use, without undo logging.
        /// </summary>
        internal static Library BuiltInLibrary
        {
            get
            {
                if (ms_library == null)
                {
                    using (UndoManager.IgnoreChanges())
                    {
                        var library = Serializer.ReadXmlResource<Library>(LibraryResource);
                        foreach (var behavior in library.Behaviors)
                        {
                            behavior.PostDeserialize();
                        }
                        ms_library = library;
                    }
                }
                return ms_library;
            }
        }

        /// <summary>
        /// The built-in behavior templates. Callers add copies of them (DeepClone), never the
        /// templates themselves.
        /// </summary>
        public static List<Behavior> AllBehaviors
        {
            get { return BuiltInLibrary.Behaviors; }
        }

        /// <summary>
        /// A fresh copy of the built-in template whose view class is <paramref name="name"/>
        /// (e.g. "Rule"), or null.
        /// </summary>
        public static Behavior GetBehavior(string name)
        {
            Behavior template = AllBehaviors.Find(behavior => behavior.Info.UXClassName == name);
            return template != null ? template.DeepClone() : null;
        }

        /// <summary>
        /// The loaded project's custom behaviors. The list instance never changes, so views built
        /// on it see loads and resets.
        /// </summary>
        public static List<Behavior> CustomBehaviors
        {
            get { return ms_customBehaviors; }
        }

        /// <summary>
        /// Replaces the custom behaviors with the "*.xml" behavior files of <paramref name="folder"/>
        /// (none when it does not exist); the project's save writes the list back.
        /// </summary>
        public static void LoadCustomBehaviors(string folder)
        {
            ms_customBehaviors.Clear();
            if (!Directory.Exists(folder))
            {
                return;
            }

            using (UndoManager.IgnoreChanges())
            {
                foreach (string file in Directory.GetFiles(folder, "*.xml"))
                {
                    Behavior behavior;
                    using (var stream = File.OpenRead(file))
                    {
                        behavior = Serializer.ReadXml<Behavior>(stream);
                    }
                    behavior.PostDeserialize();
                    behavior.IsCustom = true;
                    ms_customBehaviors.Add(behavior);
                }
            }
        }

        /// <summary>
        /// Adds <paramref name="behavior"/> itself (callers pass a copy); the project's save writes
        /// it to the behaviors folder as "&lt;Id&gt;.xml".
        /// </summary>
        public static void AddCustomBehavior(Behavior behavior)
        {
            behavior.IsCustom = true;
            if (behavior.Id == null)
            {
                behavior.Id = KeyGenerator.GenerateRandomObjectKey();
            }
            ms_customBehaviors.Add(behavior);
        }

        public static void DeleteCustomBehavior(Behavior behavior)
        {
            ms_customBehaviors.Remove(behavior);
        }

        /// <summary>
        /// Forgets the closed project's custom behaviors.
        /// </summary>
        public static void ResetCustomBehaviors()
        {
            ms_customBehaviors.Clear();
        }

        #endregion

        #region Properties

        [XmlIgnore]
        public string Type
        {
            get { return "behavior"; }
        }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("class")]
        public string Class { get; set; }

        [XmlAttribute("enabled")]
        public bool Enabled { get; set; }

        [XmlElement("info")]
        public UXInfo Info { get; set; }

        [XmlIgnore]
        public bool IsCustom { get; set; }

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

        /// <summary>
        /// The tests of a rule or loop.
        /// </summary>
        [XmlArray("conditions")]
        public UndoableList<Condition> Conditions
        {
            get { return m_conditions; }
            set { m_conditions = value; }
        }

        /// <summary>
        /// The children of a rule ("do"), group, timer or loop.
        /// </summary>
        [XmlArray("behaviors")]
        public UndoableList<Behavior> Behaviors
        {
            get { return m_behaviors; }
        }

        /// <summary>
        /// The "else" children of a rule.
        /// </summary>
        [XmlArray("elseBehaviors")]
        public UndoableList<Behavior> ElseBehaviors
        {
            get { return m_elseBehaviors; }
        }

        /// <summary>
        /// The items of an InAppPurchaseRestoreItem behavior.
        /// </summary>
        [XmlArray("iapitems")]
        public UndoableList<InAppItem> InAppItems
        {
            get { return m_inAppItems; }
        }

        #endregion

        #region Table Columns

        // The column rows of ChangeRow and ChangeTableValue, in order, in the array attribute
        // "columns".

        private ArrayAttribute TableColumns
        {
            get { return m_attributes["columns"] as ArrayAttribute; }
        }

        public int GetTableColumnCount()
        {
            return TableColumns != null ? TableColumns.Count : 0;
        }

        /// <summary>
        /// The column at <paramref name="index"/>, or null when out of range.
        /// </summary>
        public TableColumnAttribute GetTableColumn(int index)
        {
            if (index < 0 || index >= GetTableColumnCount())
            {
                return null;
            }
            return TableColumns.ReadOnlyList[index] as TableColumnAttribute;
        }

        /// <summary>
        /// <paramref name="column"/> itself while this behavior holds it, else null.
        /// </summary>
        public TableColumnAttribute GetTableColumn(TableColumnAttribute column)
        {
            return TableColumns != null && TableColumns.ReadOnlyList.Contains(column) ? column : null;
        }

        /// <summary>
        /// Inserts <paramref name="column"/> at <paramref name="index"/> (a negative index
        /// appends). False when it has no id or one already held.
        /// </summary>
        public bool AddTableColumn(TableColumnAttribute column, int index)
        {
            if (TableColumns == null)
            {
                m_attributes.Add(new ArrayAttribute("columns"));
            }
            int count = TableColumns.Count;
            TableColumns.Add(column, index);
            return TableColumns.Count > count;
        }

        public bool DeleteTableColumn(TableColumnAttribute column)
        {
            if (GetTableColumn(column) == null)
            {
                return false;
            }
            TableColumns.RemoveAttribute(column.Id);
            return true;
        }

        #endregion

        #region Cloning

        /// <summary>
        /// A full copy with new ids throughout; Info is shared with this behavior.
        /// </summary>
        public Behavior DeepClone()
        {
            using (UndoManager.IgnoreChanges())
            {
                var clone = new Behavior
                {
                    Id = KeyGenerator.GenerateRandomObjectKey(),
                    Class = Class,
                    Enabled = Enabled,
                    Info = Info,
                    Attributes = (AttributeList)m_attributes.DeepClone()
                };
                foreach (Condition condition in m_conditions)
                {
                    clone.Conditions.Add(condition.DeepClone());
                }
                foreach (Behavior behavior in m_behaviors)
                {
                    clone.Behaviors.Add(behavior.DeepClone());
                }
                foreach (Behavior behavior in m_elseBehaviors)
                {
                    clone.ElseBehaviors.Add(behavior.DeepClone());
                }
                foreach (InAppItem item in m_inAppItems)
                {
                    clone.InAppItems.Add(item.DeepClone());
                }
                clone.PostDeserialize();
                return clone;
            }
        }

        #endregion

        #region Post Deserialization

        /// <summary>
        /// Links the attributes and every child to this behavior, down the whole tree.
        /// </summary>
        public void PostDeserialize()
        {
            m_attributes.PathParent = this;
            foreach (Condition condition in m_conditions)
            {
                condition.PathParent = this;
            }
            foreach (Behavior behavior in m_behaviors)
            {
                behavior.PathParent = this;
                behavior.PostDeserialize();
            }
            foreach (Behavior behavior in m_elseBehaviors)
            {
                behavior.PathParent = this;
                behavior.PostDeserialize();
            }
            foreach (InAppItem item in m_inAppItems)
            {
                item.PathParent = this;
            }
        }

        #endregion

        #region IPathNode

        [XmlIgnore]
        public IPathNode PathParent { get; set; }

        /// <summary>
        /// The parent's path, then "behaviors" (or "elseBehaviors") and the id, e.g.
        /// "self.behaviors.k1.behaviors.k2".
        /// </summary>
        public string GetPathFromNode()
        {
            var parent = PathParent as Behavior;
            string list = parent != null && parent.ElseBehaviors.Contains(this) ? "elseBehaviors" : "behaviors";
            return (PathParent != null ? PathParent.GetPathFromNode() + "." : "") + list + "." + Id;
        }

        public string GetGUIPathFromNode()
        {
            Attribute name = m_attributes["name"];
            return (PathParent != null ? PathParent.GetGUIPathFromNode() + "." : "") + (name != null ? name.Text : Id);
        }

        public IPathNode GetNodeFromPath(string[] path, int depth)
        {
            if (depth < path.Length)
            {
                switch (path[depth])
                {
                    case "attributes":
                        return m_attributes.GetNodeFromPath(path, depth + 1);
                    case "conditions":
                        return FindChild(m_conditions, path, depth + 1);
                    case "behaviors":
                        return FindChild(m_behaviors, path, depth + 1);
                    case "elseBehaviors":
                        return FindChild(m_elseBehaviors, path, depth + 1);
                    case "iapitems":
                        return FindChild(m_inAppItems, path, depth + 1);
                }
            }
            return this;
        }

        /// <summary>
        /// Continues the path in the child whose id is path[depth]; null when there is none.
        /// </summary>
        private static IPathNode FindChild<T>(IEnumerable<T> children, string[] path, int depth) where T : IId, IPathNode
        {
            if (depth < path.Length)
            {
                foreach (T child in children)
                {
                    if (child.Id == path[depth])
                    {
                        return child.GetNodeFromPath(path, depth + 1);
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
