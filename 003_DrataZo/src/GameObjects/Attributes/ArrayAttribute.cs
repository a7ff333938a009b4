/*
 * Keeps an ordered list of child attributes that are looked up by Id, and links each child back to
 * this list through ParentList and PathParent. It also subscribes to each child's PropertyChanged,
 * so an edit inside a child is raised here as an "Item[]" change. Add and the remove methods wrap
 * each change in CollectionChanging and CollectionChanged and log the reversing call with
 * UndoManager. WriteXml writes each child as an element named by its GetRootType, and ReadXml maps
 * element names back to types; ReadXml must run while undo logging is ignored. Paths are built
 * upward through PathParent and resolved downward one Id per depth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Xml.Serialization;
using System.Linq;
using System.Reactive.Linq;
using System.Xml.Schema;
using DrataZo.Properties;
using DrataZo.Undo;

namespace DrataZo.GameObjects.Attributes
{
    /// <summary>
    /// This is container for other attributes.
    /// </summary>
    [Serializable]
    [XmlRoot("array")]
    public class ArrayAttribute : Attribute, IAttributeList, IEnumerable<Attribute>
    {
        /// <summary>
        /// Sent with Reset after every add, remove or clear, so handlers must re-read the whole
        /// list rather than expect item details.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;
        /// <summary>
        /// Sent with Reset before the list changes; RemoveAttributes and Clear send it even when
        /// nothing is removed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanging;

        /// <summary>
        /// Holds the children in insertion order; ShallowCloneInto replaces it with a new empty
        /// list on the copy.
        /// </summary>
        protected List<Attribute> m_attributes = new List<Attribute>();

        public ArrayAttribute()
        {
            // A random key is needed because Add refuses any attribute whose Id is null.
            this.Id = KeyGenerator.GenerateRandomObjectKey();
        }

        public ArrayAttribute(String newId)
        {
            this.Id = newId;
        }

        [XmlIgnore]
        public override string Type
        {
            get { return "array"; }
        }

        [XmlIgnore]
        public int Count
        {
            get { return m_attributes.Count; }
        }

        [XmlIgnore]
        public ReadOnlyCollection<Attribute> ReadOnlyList
        {
            get
            {
                // Wraps the live list rather than a copy, so later adds and removes show through
                // this view.
                var roc = new ReadOnlyCollection<Attribute>(m_attributes);
                return roc;
            }
        }


        public override Attribute DeepClone()
        {
            return DeepCloneInto(new ArrayAttribute());
        }

        /// <summary>
        /// Fills an empty array of the caller's own type; building the copy is not logged.
        /// </summary>
        protected Attribute DeepCloneInto(ArrayAttribute arrayAttribute)
        {
            using (UndoManager.IgnoreChanges())
            {
                foreach (Attribute attribute in m_attributes)
                {
                    // A child whose clone comes back null is left out, so the copy can be shorter
                    // than the source.
                    Attribute clone = (attribute as IDeepCloneable).DeepClone();

                    if (clone != null)
                    {
                        // Children are linked directly rather than through Add, so no collection
                        // events fire, no undo is logged and the Id check is skipped.
                        clone.ParentList = arrayAttribute;
                        clone.PathParent = arrayAttribute;
                        clone.PropertyChanged += arrayAttribute.AttributeChanged;
                        arrayAttribute.m_attributes.Add(clone);
                    }
                }

                // The copy keeps the source's Id, so Add will not accept it into a list that
                // already holds the original.
                arrayAttribute.Id = this.Id;
                arrayAttribute.Name = this.Name;

                return arrayAttribute;
            }
        }

        public override Attribute ShallowClone()
        {
            return ShallowCloneInto(new ArrayAttribute());
        }

        protected Attribute ShallowCloneInto(ArrayAttribute arrayAttribute)
        {
            using (UndoManager.IgnoreChanges())
            {
                // Only Id and Name carry over; the copy starts with no children.
                arrayAttribute.m_attributes = new List<GameObjects.Attributes.Attribute>();
                arrayAttribute.Id = this.Id;
                arrayAttribute.Name = this.Name;
                return arrayAttribute;
            }
        }

        public virtual void Add(Attribute attribute)
        {
            // An index of -1 means append at the end.
            Add(attribute, -1);
        }

        /// <summary>
        /// When the Id is null or already present, nothing happens: no events and no undo entry.
        /// For example, with Count 3 and index -1, the attribute is inserted at position 3.
        /// </summary>
        public virtual void Add(Attribute attribute, int index)
        {
            // if there is no key, we can't add it to an object dictionary
            // because we cannot look up by key.
            if (attribute.Id != null && GetAttribute(attribute.Id) == null)
            {
                // The Changing event and the undo entry come before the insert, so listeners still
                // see the old state.
                OnCollectionChanging();
                this.OnAddAttribute(attribute);
                if (index < 0)
                    index = m_attributes.Count;
                m_attributes.Insert(index, attribute);
                attribute.ParentList = this;
                attribute.PathParent = this;

                attribute.PropertyChanged += this.AttributeChanged;

                OnCollectionChanged();
            }
        }

        /// <summary>
        /// This adds a copy of the values of the input attribute, as a differnet instance.
        /// This is useful if you want one attribute to inherit values from another attribute
        /// without that parent attribute passing along value updates.
        /// This does put the new attribute into the tree in the proper place.
        /// </summary>
        /// <param name="attribute"></param>
        public void AddCopy(Attribute attribute)
        {
            // The clone keeps the source's Id, so if this list already has that Id, Add drops it
            // silently.
            var copy = attribute.DeepClone();
            copy.PathParent = this.PathParent;
            this.Add(copy);
        }

        /// <summary>
        /// Returns "" both for an unknown id and for a null Text, so callers cannot tell the two
        /// apart.
        /// </summary>
        public string GetAttributeValue(string id)
        {
            Attribute attribute = GetAttribute(id);
            if (attribute != null)
            {
                string text = attribute.Text;
                if (text != null)
                {
                    return text;
                }
            }
            return "";
        }

        /// <summary>
        /// An unknown id is ignored; no attribute is created.
        /// </summary>
        public void SetAttributeValue(string id, string value)
        {
            Attribute attribute = GetAttribute(id);
            if (attribute != null)
            {
                attribute.Text = value;
            }
        }

        /// <summary>
        /// Linear scan that returns the first child whose Id is equal by string comparison.
        /// </summary>
        public Attribute GetAttribute(string id)
        {
            foreach (Attribute attribute in m_attributes)
            {
                if (attribute.Id == id)
                {
                    return attribute;
                }
            }

            return null;
        }

        /// <summary>
        /// An out-of-range index returns null instead of throwing, the same as the indexer.
        /// </summary>
        public Attribute GetAttributeAt(int index)
        {
            if (index < 0 || index >= m_attributes.Count)
            {
                return null;
            }

            return m_attributes[index];
        }

        /// <summary>
        /// Stops at the first match; an unknown id does nothing and raises no events.
        /// </summary>
        public void RemoveAttribute(string id)
        {
            for (int i = 0; i < m_attributes.Count; i++)
            {
                Attribute attribute = m_attributes[i];
                if (attribute.Id == id)
                {
                    // Unsubscribing stops the removed child from raising "Item[]" on this list.
                    attribute.PropertyChanged -= this.AttributeChanged;
                    OnCollectionChanging();
                    this.m_attributes.RemoveAt(i);
                    this.OnRemoveAttribute(attribute);
                    OnCollectionChanged();
                    return;
                }
            }
        }

        /// <summary>
        /// The events are raised once around the whole batch, while each removed child logs its own
        /// undo entry.
        /// </summary>
        public void RemoveAttributes(Func<Attribute, bool> condition)
        {
            OnCollectionChanging();
            // ToList takes a snapshot, so the list is not changed while the Where query is still
            // enumerating it.
            var attribs = m_attributes.Where(condition).ToList();
            foreach (var attribute in attribs)
            {
                attribute.PropertyChanged -= this.AttributeChanged;
                this.m_attributes.Remove(attribute);
                this.OnRemoveAttribute(attribute);
            }
            OnCollectionChanged();
        }

        public bool HasAttribute(string id)
        {
            foreach (Attribute attribute in m_attributes)
            {
                if (attribute.Id == id)
                {
                    return true;
                }
            }
            return false;
        }

        public void Clear()
        {
            OnCollectionChanging();
            foreach (var attribute in m_attributes)
            {
                attribute.PropertyChanged -= this.AttributeChanged;
                // An undo entry is logged for each child before the list is emptied in one step.
                this.OnRemoveAttribute(attribute);
            }
            m_attributes.Clear();
            OnCollectionChanged();
        }

        /// <summary>
        /// Writes id and name onto the element the caller has already opened, then one child
        /// element per attribute.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            if (this.m_id != null)
                writer.WriteAttributeString("id", this.m_id);
            if (this.m_name != null)
                writer.WriteAttributeString("name", this.m_name);

            foreach (Attribute attribute in this.m_attributes)
            {
                writer.WriteStartElement(attribute.GetRootType());
                attribute.WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        public override void ReadXml(XmlReader reader)
        {
            // The caller must be inside UndoManager.IgnoreChanges, because Add below still logs
            // undo entries.
            UndoManager.AssertIgnoringChanges();

            reader.MoveToContent();

            this.m_id = reader.GetAttribute("id");
            this.m_name = reader.GetAttribute("name");

            // Read before ReadStartElement moves past the element; an empty element has no end tag
            // to consume.
            bool isEmptyElement = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (!isEmptyElement)
            {
                while (reader.IsStartElement())
                {
                    string name = reader.Name;
                    Type type = GetType(name);
                    if (type != null)
                    {
                        XmlSerializer xmlSerializer = Serializer.MakeXml(type);
                        Attribute attribute = Serializer.ReadXml<Attribute>(xmlSerializer, reader);
                        // PostDeserialize runs with the parent links already set; Add then sets
                        // them again and drops the child if its Id is null or a duplicate.
                        attribute.ParentList = this;
                        attribute.PathParent = this;
                        attribute.PostDeserialize();
                        this.Add(attribute);
                    }
                    else
                    {
                        // An element of no known attribute type is passed over.
                        reader.Skip();
                    }
                }
                // Consumes this array's end tag after the last child.
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// For example, a PathParent path of "game.obj" with Id "stats" gives "game.obj.stats", and
        /// an empty Id gives "game.obj.attributes". PathParent must be set.
        /// </summary>
        public override string GetPathFromNode()
        {
            if (this.Id == null || this.Id == string.Empty)
            {
                return this.PathParent.GetPathFromNode() + ".attributes";
            }
            else
            {
                return this.PathParent.GetPathFromNode() + "." + this.Id;
            }
        }

        /// <summary>
        /// For example, with path {"a","b"} and depth 0, this finds child "a" and hands on with
        /// depth 1. An out-of-range depth or no match returns null.
        /// </summary>
        public override IPathNode GetNodeFromPath(string[] path, int depth)
        {
            if (path != null && depth >= 0 && depth < path.Length)
            {
                string idToMatch = path[depth];
                foreach (Attribute attribute in m_attributes)
                {
                    if (attribute.Id == idToMatch)
                    {
                        return attribute.GetNodeFromPath(path, depth + 1);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Forwards any child property change as a change to this list's items.
        /// </summary>
        public void AttributeChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("Item[]");
        }


        /// <summary>
        /// Read-only indexer; an out-of-range index returns null.
        /// </summary>
        public Attribute this[int index]
        {
            get
            {
                if (index >= 0 && index < m_attributes.Count)
                {
                    return m_attributes[index];
                }
                return null;
            }
        }

        /// <summary>
        /// Enumerates the live list, so adding or removing during a foreach throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<Attribute> GetEnumerator()
        {
            return m_attributes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_attributes.GetEnumerator();
        }

        protected void OnCollectionChanged()
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            // Also raises "Item[]" so bindings on the indexer refresh.
            OnPropertyChanged("Item[]");
        }

        protected void OnCollectionChanging()
        {
            if (CollectionChanging != null)
            {
                CollectionChanging(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            OnPropertyChanging("Item[]");
        }

        private void OnAddAttribute(Attribute attribute)
        {
            // Logs RemoveAttribute with the Id and Add with the instance, the calls that reverse
            // and repeat this add.
            UndoManager.LogMethodChange(this, "RemoveAttribute", new object[] { attribute.Id }, "Add", new object[] { attribute });
        }

        private void OnRemoveAttribute(Attribute attribute)
        {
            // Mirror of OnAddAttribute: Add with the same instance reverses the removal.
            UndoManager.LogMethodChange(this, "Add", new object[] { attribute }, "RemoveAttribute", new object[] { attribute.Id });
        }
    }
}
