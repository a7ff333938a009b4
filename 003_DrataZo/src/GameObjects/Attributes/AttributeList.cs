/*
 * Attribute that holds child attributes keyed by Id; because it is itself an attribute, lists can
 * nest. Adding and removing raise CollectionChanging and CollectionChanged as Reset, log the
 * inverse call with the undo manager, and set each added child's ParentList and PathParent to the
 * list. A weak PropertyChanged handler on each child turns any child change into an "Item[]"
 * change on the list. ReadXml builds children from elements named by their XmlRoot, using the
 * registry in Attribute, and WriteXml writes them back the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.Specialized;
using DrataZo.Undo;
using DrataZo.Utility;

namespace DrataZo.GameObjects.Attributes
{
	[Serializable]
	[XmlRoot("attributes")]
	public class AttributeList : Attribute, IAttributeList, IUndoableList, IHasProperties, INotifyPropertyChanging, INotifyCollectionChanged, IEnumerable<Attribute>
	{
		/// <summary>
		/// Children keyed by their Id; GetAttributeAt and enumeration follow this dictionary's
		/// enumeration order.
		/// </summary>
		protected Dictionary<string, Attribute> m_attributes = new Dictionary<string, Attribute>();

		public AttributeList() : base()
		{
		}

		public AttributeList(string name) : base(name)
		{
			
		}

		[XmlIgnore]
		public override string Type { get { return "attributes"; } }
		[XmlIgnore]
		public int Count { get { return m_attributes.Count; } }

		/// <summary>
		/// A snapshot of the keys, so the list can be changed while a caller walks them.
		/// </summary>
		public List<string> AttributeKeys { get { return new List<string>( m_attributes.Keys ); } }

		/// <summary>
		/// A snapshot of the children at the time of the call; later additions do not appear in it.
		/// </summary>
		[XmlIgnore]
		public ReadOnlyCollection<Attribute> ReadOnlyList
		{
			get
			{
				var original_values = new List<Attribute>( m_attributes.Values );
				var readonly_version = new ReadOnlyCollection<Attribute>( original_values );
				return readonly_version;
			}
		}

		public override Attribute DeepClone()
		{
			return DeepCloneInto(new AttributeList());
		}

		/// <summary>
		/// Fills an empty list of the caller's own type; the compound attributes pass theirs.
		/// </summary>
		protected Attribute DeepCloneInto(AttributeList copy)
		{
			// Suppresses undo logging while Name is set on the copy.
			using (UndoManager.IgnoreChanges())
			{
				
				copy.m_attributes = new System.Collections.Generic.Dictionary<string, Attribute>();
				foreach (var pair in m_attributes)
				{
					// Children whose DeepClone returns null, as the base Attribute's does, are
					// left out of the copy.
					var attributeCopy = pair.Value.DeepClone();

					if (attributeCopy != null)
					{
						attributeCopy.ParentList = copy;
						attributeCopy.PathParent = copy;
						// Child changes raise "Item[]" on the copy, not on the original.
						PropertyChangedEventManager.AddHandler(attributeCopy, copy.AttributeChanged, String.Empty);
						copy.m_attributes.Add(pair.Key, attributeCopy);
					}
				}
				copy.Id = Id;
				copy.Name = Name;
				return copy;
			}
		}
        
		public override Attribute ShallowClone()
		{
			return ShallowCloneInto(new AttributeList());
		}

		protected Attribute ShallowCloneInto(AttributeList shallowCopy)
		{
			using (UndoManager.IgnoreChanges())
			{

				shallowCopy.Id = Id;
				shallowCopy.Name = Name;
				// A shallow copy starts empty: children are neither copied nor shared.
				shallowCopy.m_attributes = new System.Collections.Generic.Dictionary<string, Attribute>();

				return shallowCopy;
			}
		}

		/// <summary>
		/// Ignored when the Id is null or already present, so a duplicate Id never replaces an
		/// existing child. CollectionChanging fires and the undo entry is logged before the child
		/// is stored.
		/// </summary>
		public virtual void Add(Attribute attribute)
        {
            if (attribute.Id != null && !m_attributes.ContainsKey(attribute.Id))
            {
                OnCollectionChanging();
				OnAddAttribute(attribute);
				m_attributes.Add(attribute.Id, attribute);
				attribute.ParentList = this;
				attribute.PathParent = this;

				// Weak subscription through PropertyChangedEventManager, so the child does not
				// keep the list alive through this handler.
				PropertyChangedEventManager.AddHandler(attribute, AttributeChanged, String.Empty);

                OnCollectionChanged();
            }
        }

		/// <summary>
		/// Adds a deep copy and returns it. The copy is returned even when Add ignores it for a
		/// duplicate or null Id, and it then keeps this list's PathParent. The attribute's
		/// DeepClone must not return null.
		/// </summary>
		public Attribute AddCopy( Attribute attribute)
        {
			Attribute copy = attribute.DeepClone();
			copy.PathParent = this.PathParent;

			Add(copy);
			return copy;
		}

        /// <summary>
        /// Returns "" for a missing id or a null text.
        /// </summary>
        public string GetAttributeValue(string id)
        {
            Attribute temp;

            if ((m_attributes.TryGetValue(id, out temp) == true) && (temp != null))
            {
                String strVal = temp.Text;

                if (strVal != null)
                    return strVal;
            }

            return "";
        }

        /// <summary>
        /// A missing id is ignored and nothing is created.
        /// </summary>
        public void SetAttributeValue(string id, string value)
        {
            Attribute temp;

            if ((m_attributes.TryGetValue(id, out temp) == true) && (temp != null))
            {
                temp.Text = value;
            }
        }

		public Attribute GetAttribute(string id)
		{
			Attribute attribute;
			m_attributes.TryGetValue(id, out attribute);
			return attribute;
		}

		/// <summary>
		/// Walks the keys up to index on each call; an index out of range returns null.
		/// </summary>
		public Attribute GetAttributeAt(int index)
		{
			Attribute attribute = null;
			if (index >= 0 && index < m_attributes.Count)
			{
				m_attributes.TryGetValue(m_attributes.Keys.ElementAt(index), out attribute);
			}

			return attribute;
		}

		/// <summary>
		/// Unsubscribes first, then raises changing, removes the child, logs the inverse Add and
		/// raises changed. The removed child keeps its ParentList and PathParent. A missing id does
		/// nothing and raises no events.
		/// </summary>
		public void RemoveAttribute(string id)
        {
            Attribute attribute = GetAttribute(id);
            if (attribute != null)
            {
				PropertyChangedEventManager.RemoveHandler(attribute, AttributeChanged, String.Empty);
                OnCollectionChanging();
                m_attributes.Remove(id);
                OnRemoveAttribute(attribute);
                OnCollectionChanged();
            }
        }

		public void RemoveAttributes(Func<KeyValuePair<string, Attribute>, bool> condition)
		{
			// Collection events fire once for the whole batch, even when nothing matches.
			OnCollectionChanging();
			// Matches are copied to a list first, because removing from the dictionary while
			// enumerating it would throw.
			var removed_attributes = m_attributes.Where( condition ).ToList();
			foreach ( var keyValuePair in removed_attributes )
			{
				var temp = GetAttribute( keyValuePair.Key );
                if (temp != null)
				{
					PropertyChangedEventManager.RemoveHandler(temp, AttributeChanged, String.Empty);
					m_attributes.Remove(keyValuePair.Key);
                    OnRemoveAttribute(temp);
				}
			}
			OnCollectionChanged();
		}

        public bool HasAttribute(string id)
        {
            return m_attributes.ContainsKey(id);
        }

		/// <summary>
		/// Logs one removal per child, so undo can re-add each one.
		/// </summary>
		public void Clear()
		{
			OnCollectionChanging();
			foreach (var value in m_attributes.Values)
			{
				PropertyChangedEventManager.RemoveHandler(value, AttributeChanged, String.Empty);
				OnRemoveAttribute(value);
			}
			m_attributes.Clear();
			OnCollectionChanged();
		}

		/// <summary>
		/// Keys missing here get a deep copy of the source child. When both sides hold a list under
		/// a key, the merge recurses into it, and any other existing child is kept unchanged.
		/// Example: source {a, b} merged into this {b} adds a copy of a and leaves b as it was.
		/// </summary>
		public void MergeFrom( AttributeList source )
		{
			var attribute_keys = source.AttributeKeys;
			foreach ( var key in attribute_keys )
			{
				var source_attribute = source.GetAttribute( key );
				var destination_attribute = GetAttribute(key);

				if ( destination_attribute == null )
				{
					this.AddCopy( source_attribute );
				}
				else if ( destination_attribute is AttributeList &&  source_attribute is AttributeList)
				{
					((AttributeList)destination_attribute).MergeFrom( (AttributeList)source_attribute );
				}
			}
		}

        /// <summary>
        /// Writes id and name, then each child as an element named by its XmlRoot; the list's own
        /// text and expression are not written.
        /// </summary>
        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            if (m_id != null) writer.WriteAttributeString("id", m_id);
            if (m_name != null) writer.WriteAttributeString("name", m_name);

            foreach (var attribute in m_attributes.Values)
            {
                // Omits only an IntegerAttribute at the tileWidth or tileHeight reference whose
                // Value is 0 or less, e.g. a tileWidth of 0 is not written and 32 is; every other
                // child is written.
                if ( ( attribute.AttributeReference != "self.aspects.graphics.attributes.tileWidth" &&
                       attribute.AttributeReference != "self.aspects.graphics.attributes.tileHeight" ) ||
                    ( !( attribute is IntegerAttribute ) || ( (IntegerAttribute)attribute ).Value > 0 ) )
                {
                    writer.WriteStartElement( attribute.GetRootType() );
                    attribute.WriteXml( writer );
                    writer.WriteEndElement();
                }
            }
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
			// The undo manager must be ignoring changes here; Add below logs each child through
			// it.
			Undo.UndoManager.AssertIgnoringChanges();

            reader.MoveToContent();

            m_id = reader.GetAttribute("id");
			m_name = reader.GetAttribute("name");

			var is_empty = reader.IsEmptyElement;
			reader.ReadStartElement();

			if ( !is_empty )
			{
				while (reader.IsStartElement())
				{
					var attribute_type = reader.Name;
					// Element names with no registered type are skipped together with their whole
					// subtree.
					var type = GetType(attribute_type);
				    if (type == null)
				    {
                        // Note: this reader.GetAttribute calls look like a no-op, but the DOM reader will
                        // carry these wholesale into the next element. 
				        reader.MoveToContent();
				        reader.GetAttribute("id");
				        reader.GetAttribute("name");
				        reader.Skip();
				    }
				    else
				    {

				        var serializer = Serializer.MakeXml(type);
				        var o = Serializer.ReadXml<Attribute>( serializer, reader );
				        // Parent links are set before PostDeserialize so it can reach the list;
				        // Add then sets them again.
				        o.ParentList = this;
				        o.PathParent = this;
				        o.PostDeserialize();
				        Add(o);
				    }
				}
				reader.ReadEndElement();
			}
        }

		/// <summary>
		/// Returns "" at the root, where there is no PathParent. A list without an Id contributes
		/// the segment "attributes", e.g. parent path "self.aspects.graphics" gives
		/// "self.aspects.graphics.attributes", the prefix that WriteXml tests for tileWidth.
		/// </summary>
		public override string GetPathFromNode()
	    {
			//this is not the root document
			string parentString = "";
			if (PathParent != null)
			{
				if (Id == null || Id == String.Empty)
				{
					parentString = PathParent.GetPathFromNode() + ".attributes";
				}
				else
				{
					parentString = PathParent.GetPathFromNode() + "." + Id;
				}
			}
			return parentString;
	    }

		/// <summary>
		/// Resolves path[depth] as a child Id and hands that child depth + 1. An unknown segment,
		/// or a path that ends on the list itself, yields null.
		/// </summary>
		public override IPathNode GetNodeFromPath(string[] path, int depth)
		{
			if (path != null && depth >= 0 && depth < path.Length)
			{
				if (m_attributes.ContainsKey(path[depth]))
				{
					var childAttribute = m_attributes[path[depth]];
					return childAttribute.GetNodeFromPath(path, depth + 1);
				}
			}
			return null;
		}

		/// <summary>
		/// Any change in a child shows up as a change of the indexer, so bindings through this[...]
		/// refresh.
		/// </summary>
		public void AttributeChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			OnPropertyChanged( "Item[]" );
		}
    
        /// <summary>
        /// Returns null for a missing key instead of throwing.
        /// </summary>
        public Attribute this[string key]
        {
            get 
            {
                if (m_attributes.ContainsKey(key))
                {
                    return m_attributes[key];
                }
                return null;
            }
        }

		public IEnumerator<Attribute> GetEnumerator()
		{
			return m_attributes.Values.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_attributes.Values.GetEnumerator();
		}

		public event NotifyCollectionChangedEventHandler CollectionChanged;
		public event NotifyCollectionChangedEventHandler CollectionChanging;

		/// <summary>
		/// Uses Reset because no per-item details are given; "Item[]" also notifies indexer
		/// bindings.
		/// </summary>
		protected void OnCollectionChanged()
		{
			NotifyCollectionChangedEventHandler handler = this.CollectionChanged;

			if (handler != null) handler( this, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Reset ) );
			this.OnPropertyChanged("Item[]");
		}
        protected void OnCollectionChanging()
        {
            NotifyCollectionChangedEventHandler handler = this.CollectionChanging;

            if (handler != null) handler( this, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Reset ) );
			this.OnPropertyChanging("Item[]");
        }

		/// <summary>
		/// Pairs the Add with its inverse, RemoveAttribute(id), in the undo log.
		/// </summary>
		void OnAddAttribute(Attribute attribute)
		{
			UndoManager.LogMethodChange(
				this, "RemoveAttribute", new object[] { attribute.Id },
				"Add", new object[] { attribute } );
		}

		/// <summary>
		/// Pairs the removal with its inverse, Add(attribute), which restores the same instance.
		/// </summary>
		void OnRemoveAttribute(Attribute attribute)
		{
			UndoManager.LogMethodChange(
				this, "Add", new object[] { attribute },
				"RemoveAttribute", new object[] { attribute.Id } );
		}
	}
}
