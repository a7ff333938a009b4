/*
 * Abstract base for game-object attributes: an id, an interned name, a text and an optional
 * expression, with change notification and undo. Setters that log pass old and new values to
 * UndoManager.LogPropertyChange, then raise PropertyChanging, store the value and raise
 * PropertyChanged. In XML, id and name are written as XML attributes, and the content is either an
 * expression element or plain text. Paths are built by walking PathParent links upward. A static
 * constructor maps each subclass's XmlRoot element name to its type, so a list can choose which
 * type to read from an element name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Controls;

using DrataZo.Undo;
using DrataZo.Utility;
using DrataZo.Xaml.ExpressionEditor;

namespace DrataZo.GameObjects.Attributes
{
    [Serializable]
    public abstract class Attribute : IXmlSerializable, IId, IType, IName, IExpression, IText, IDeepCloneable, IPathNode, IHasProperties, INotifyPropertyChanging, INotifyPropertyChanged, PostDeserializable

    {
        public abstract string Type { get; }

        /// <summary>
        /// Leaves Id and Name null; ReadXml fills them from the id and name XML attributes when
        /// those are present.
        /// </summary>
        public Attribute()
        {
        }

        /// <summary>
        /// Gives the new attribute a random key as Id; the name goes through the Name setter, so it
        /// may be logged for undo.
        /// </summary>
        public Attribute( string attributeName )
        {
            Name = attributeName;
            Id = KeyGenerator.GenerateRandomObjectKey();
        }

		/// <summary>
		/// Base returns null; AttributeList.DeepCloneInto drops children whose clone is null, so a
		/// type that keeps this default is lost on a deep copy.
		/// </summary>
		public virtual Attribute DeepClone()
		{
			return null;
		}

		public virtual Attribute ShallowClone()
		{
			return null;
		}

        #region IId implementation
		public virtual string Id
		{
			get
			{
				return m_id;
			}

			set
			{
				m_id = value;
			}
		}
		protected string m_id;
		
		#endregion

		#region IName implementation
		
		public string Name
		{
			get
			{
				return m_name;
			}

			set
			{
				// Interning makes equal names share one string instance; null stays null.
				var value_string = (value == null) ? null : String.Intern(value);
				// Setting a null or empty name over a null or empty name records no undo entry;
				// every other assignment is logged, including one to the same value.
				if (!String.IsNullOrEmpty(m_name) || !string.IsNullOrEmpty( value_string )) OnPropertyChange("Name", m_name, value_string);
				OnPropertyChanging("Name");
				// GuiPath is built from Name, so bindings to it are notified as well.
				OnPropertyChanging("GuiPath");
				m_name = value_string;
				OnPropertyChanged("Name");
				OnPropertyChanged("GuiPath");
			}
		}
		protected string m_name;

        [XmlIgnore]
        public string DisplayName
        {
            // Id is preferred over Name as the source, e.g. Id "hp" with Name "Health" shows the
            // localized form of "hp"; the result is null when both are empty.
            get
            {
                var name_to_display = String.Empty;
                if( !String.IsNullOrEmpty( m_id ) )
                {
                    name_to_display = m_id;
                }
                else if( !String.IsNullOrEmpty( m_name ) )
                {
                    name_to_display = m_name;
                }

                if( String.IsNullOrEmpty( name_to_display ) )
                {
                    return null;
                }
                else
                {
                    // The localized text is cached on first read, so a later change of Id or Name
                    // does not show until DisplayName is set to null or empty.
                    if( String.IsNullOrEmpty( m_displayName ) )
                    {
                        m_displayName = name_to_display.ToLocalizedString();
                    }
                    return m_displayName; 
                }
            }
            set
            {
                // Unlike Name, this setter logs nothing for undo.
                OnPropertyChanging( "DisplayName" );
                
                m_displayName = value;
                
                OnPropertyChanged( "DisplayName" );
            }
        }
        protected string m_displayName;
        
		#endregion

        #region IExpression implementation

		public Expression Expression
		{
			get
			{
				return m_expression;
			}

			set
			{
				// Logged for undo on every set, including a set to the same expression.
				OnPropertyChange("Expression", m_expression, value);
				OnPropertyChanging("Expression");
				m_expression = value;
				OnPropertyChanged("Expression");
			}
		}
		protected Expression m_expression;

		#endregion

		#region IText interface

		/// <summary>
		/// In the base this is a plain auto-property that raises no change events;
		/// SetExpressionOrText raises them around its own assignments.
		/// </summary>
		public virtual string Text { get; set; }

		/// <summary>
		/// The text of a leaf attribute. Leaves override Text with m_text and SetText.
		/// </summary>
		protected string m_text;

		/// <summary>
		/// Logs the change for undo and raises Text and Value (a leaf's value is read from its
		/// text). Setting the same text again changes nothing.
		/// </summary>
		protected void SetText(string value)
		{
			if (m_text == value) return;
			OnPropertyChange("Text", m_text, value);
			OnPropertyChanging("Text");
			OnPropertyChanging("Value");
			m_text = value;
			OnPropertyChanged("Text");
			OnPropertyChanged("Value");
		}

		/// <summary>
		/// Copies Id, Name, text and expression into a new leaf of the same type, by field, so
		/// nothing is logged. A deep copy gets its own copy of the expression.
		/// </summary>
		protected Attribute CopyTo(Attribute copy, bool deep)
		{
			copy.m_id = m_id;
			copy.m_name = m_name;
			copy.m_text = m_text;
			copy.m_expression = (deep && m_expression != null) ? m_expression.DeepClone() : m_expression;
			return copy;
		}

		#endregion

        #region IPathNode implementation
		/// <summary>
		/// Set to the containing list by AttributeList.Add and AttributeList.ReadXml.
		/// </summary>
		[XmlIgnore]
		public IAttributeList ParentList {get;set;}

		/// <summary>
		/// Parent used to build paths; the path methods below need it to be non-null.
		/// </summary>
		[XmlIgnore]
		public IPathNode PathParent { get; set; }

		[XmlIgnore]
		public string GuiPath 
		{ 
			get
			{
				return GetGUIPathFromNode();
			}
		}

		/// <summary>
		/// Id-based path, in contrast to GuiPath, which prefers Name.
		/// </summary>
		[XmlIgnore]
		public string AttributeReference
		{
		    get
		    {
				return GetPathFromNode();
			}
		}

		#endregion 

		/// <summary>
		/// Runs as one undo transaction. A single string with no known function call becomes plain
		/// text and clears the expression, with an empty string stored as "0". Any other input,
		/// including several components, becomes a new Expression with empty text. value must be
		/// non-null. Example: ["12"] sets Text to "12" and isExpression to false.
		/// </summary>
		public virtual void SetExpressionOrText( List<object> value, out bool isExpression )
		{
			using (UndoManager.BeginTransaction())
			{
				if(value.Count == 1 && value[0] is string)
                {
                    //Check for Function: leave as expression
                    bool isFunction = false;
                    foreach (var func in FunctionInfo.Functions)
                    {
                        // Substring test: a known function name followed by "(" anywhere in the
                        // string counts, e.g. "a+max(b)" when max is listed.
                        if ((value[0] as String).Contains(func.Name+"("))
                        {
                            isFunction = true;
                        }
                    }

                    if (!isFunction)
                    {
                        // Raised here because the base Text property raises no events of its own.
                        OnPropertyChanging("Text");
                        if (value[0].Equals(String.Empty))
                            Text = "0";
                        else
                            Text = value[0] as string;
                        Expression = null;
                        OnPropertyChanged("Text");
                        isExpression = false;
                        return;
                    }
                    
				}
                
			    OnPropertyChanging("Text");
			    Text = "";
			    Expression = new Expression(value);
			    OnPropertyChanged("Text");
			    isExpression = true;
			}
		}

		/// <summary>
		/// Returns the element name from the XmlRoot on the concrete type, or "" when there is
		/// none; AttributeList.WriteXml names each child element with it.
		/// </summary>
		public string GetRootType()
		{
			object [] attributes = GetType().GetCustomAttributes( typeof(XmlRootAttribute), true);
			if( attributes.Length > 0)
			{
				XmlRootAttribute attr = attributes[0] as XmlRootAttribute;
				if( attr != null)
				{
					return attr.ElementName;
				}
			}
			return "";
		}
		#region Serialization

		public XmlSchema GetSchema()
		{
			return null;
		}

		public virtual Control CreateEditor()
		{
			return null;
		}

		/// <summary>
		/// id and name are written as XML attributes. An expression with components is then written
		/// as an expression child element; otherwise non-empty Text becomes the element's content.
		/// </summary>
		public virtual void WriteXml(System.Xml.XmlWriter writer)
		{
			if (m_id != null) writer.WriteAttributeString("id", m_id);
			if (m_name != null) writer.WriteAttributeString("name", m_name);

			if (m_expression != null && m_expression.ExpressionComponents.Count > 0)
			{
				writer.WriteStartElement( "expression" );

				m_expression.WriteXml( writer );

				writer.WriteEndElement();

			} 
			else if (Text != "")
			{
				writer.WriteString( Text );
			}
		}

		/// <summary>
		/// Mirrors WriteXml. id and name are stored by field, so they are not logged for undo,
		/// while Text goes through the property.
		/// </summary>
		public virtual void ReadXml(System.Xml.XmlReader reader)
		{
			reader.MoveToContent();

			m_id = reader.GetAttribute("id");
			m_name = reader.GetAttribute("name");

			var is_empty = reader.IsEmptyElement;
			// Captured before ReadStartElement, which consumes an empty element entirely and
			// leaves nothing to read.
			reader.ReadStartElement();

			if (reader.Name == "expression")
			{
				m_expression = Serializer.ReadXml<Expression>( reader );
				
				// Closes the attribute's own element once the expression has been read.
				reader.ReadEndElement();
			}
			else if( !is_empty )
			{
				string value = reader.ReadString();
				
				// Empty content leaves Text as it was.
				if (value.Length > 0)
				{
					Text = value;
				}

				reader.ReadEndElement();
			}
		}

		public virtual void PostDeserialize()
		{
		}

		#endregion

		#region IPathNode
		/// <summary>
		/// Parent's path plus this Id, e.g. parent "self.stats" and Id "hp" give "self.stats.hp".
		/// </summary>
		public virtual string GetPathFromNode() 
		{ 
			return PathParent.GetPathFromNode() + "." + Id;;
		}

		/// <summary>
		/// A leaf ends the walk and ignores any remaining segments.
		/// </summary>
		public virtual IPathNode GetNodeFromPath(string[] path, int depth)
		{
			//this is the end node in the path so return
			return this;
		}

		/// <summary>
		/// Like GetPathFromNode, but uses Name when it is set and falls back to Id; when both are
		/// empty it adds no segment.
		/// </summary>
		public string GetGUIPathFromNode() 
		{ 
			if (Name != null && Name != String.Empty)
			{
				return PathParent.GetGUIPathFromNode() + "." + Name;
			}
			else if (Id != null && Id != String.Empty)
			{
				return PathParent.GetGUIPathFromNode() + "." + Id;
			}
			else
			{
				return PathParent.GetGUIPathFromNode();
			}
		}

		/// <summary>
		/// Combines the parent's GUI path, not its Id path, with this node's Id.
		/// </summary>
		public string GetAttributeReferenceFromNode()
		{
			if (Id != null && Id != String.Empty)
			{
				return PathParent.GetGUIPathFromNode() + "." + Id;
			}
			else
			{
				return PathParent.GetGUIPathFromNode();
			}
		}
		#endregion

		#region INotifyPropertyChanged implementation
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
        #endregion
        protected void OnPropertyChanging(string name)
        {
            var handler = PropertyChanging;
            if (handler != null)
                handler(this, new System.ComponentModel.PropertyChangingEventArgs(name));
        }

		/// <summary>
		/// Every logged property change goes through here to the undo manager.
		/// </summary>
		protected void OnPropertyChange(string property, object oldValue, object newValue)
		{
			UndoManager.LogPropertyChange(this, property, oldValue, newValue);
		}

		/// <summary>
		/// Looks up an XML element name in the registry built by the static constructor; unknown
		/// names return null, and AttributeList.ReadXml then skips them.
		/// </summary>
		protected System.Type GetType(string attributeType)
		{
			System.Type return_type = null;

			ms_allAttributeTypes.TryGetValue(attributeType, out return_type);
			
			return return_type;
		}

		/// <summary>
		/// Shared registry from XmlRoot element name to Attribute subclass, filled once by the
		/// static constructor.
		/// </summary>
		private static ConcurrentDictionary<string, System.Type> ms_allAttributeTypes = new ConcurrentDictionary<string, System.Type>();
		/// <summary>
		/// Scans only the executing assembly. A type may register under several XmlRoot names;
		/// TryAdd keeps the first type found for a name, so a duplicate name does not replace it.
		/// </summary>
		static Attribute( )
        {
            var current_assembly = Assembly.GetExecutingAssembly();
			var all_types = current_assembly.GetTypes();
			foreach (var type in all_types)
			{
				if (type.IsSubclassOf(typeof(Attribute)))
				{
					var xml_root_attribute = type.GetCustomAttributes(typeof(XmlRootAttribute), true);
					foreach(XmlRootAttribute root_attribute in xml_root_attribute)
					{
						ms_allAttributeTypes.TryAdd( root_attribute.ElementName, type );
					}
				}
			}
        }
	}
}
