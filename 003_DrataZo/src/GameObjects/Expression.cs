using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using DrataZo.Xaml.ExpressionEditor;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// A value computed from text and attribute references, as the expression editor builds it.
    /// Its components are strings and path tokens (each holding an attribute path). In XML each
    /// component is a &lt;string&gt; or a &lt;path&gt; element inside &lt;expression&gt;.
    /// </summary>
    [Serializable]
    [XmlRoot("expression")]
    public class Expression : IXmlSerializable
    {
        private readonly List<object> m_components = new List<object>();

        public Expression()
        {
        }

        /// <summary>
        /// The content holds strings and the editor's parameter controls; each control is kept as
        /// the path of the attribute it shows.
        /// </summary>
        public Expression(List<object> content)
        {
            foreach (var item in content)
            {
                var control = item as ParameterControl;
                if (control != null)
                {
                    m_components.Add(new PathTree.PathContextToken(control.PathContext));
                }
                else if (item is string || item is PathTree.PathContextToken)
                {
                    m_components.Add(item);
                }
            }
        }

        public List<object> ExpressionComponents
        {
            get { return m_components; }
        }

        /// <summary>
        /// The content for the expression editor: the strings, and a new parameter control for
        /// each attribute path.
        /// </summary>
        public object GetObjectContent()
        {
            var content = new List<object>();
            foreach (var component in m_components)
            {
                var token = component as PathTree.PathContextToken;
                content.Add(token != null ? new ParameterControl(PathTree.GetPathContext(token.Path)) : component);
            }
            return content;
        }

        /// <summary>
        /// While PathTree.FilterSceneKeypaths is set (a behavior copied onto a prototype), paths
        /// into the scene are left out of the copy: a prototype has no scene.
        /// </summary>
        public Expression DeepClone()
        {
            var copy = new Expression();
            foreach (var component in m_components)
            {
                var token = component as PathTree.PathContextToken;
                if (token != null && PathTree.FilterSceneKeypaths && PathTree.IsSceneKeypath(token.Path))
                {
                    continue;
                }
                copy.m_components.Add(component);
            }
            return copy;
        }

        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            var is_empty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (!is_empty)
            {
                while (reader.IsStartElement())
                {
                    if (reader.Name == "path")
                    {
                        m_components.Add(new PathTree.PathContextToken(reader.ReadElementContentAsString()));
                    }
                    else if (reader.Name == "string")
                    {
                        m_components.Add(reader.ReadElementContentAsString());
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Writes the components only; the caller writes the enclosing &lt;expression&gt;.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (var component in m_components)
            {
                var token = component as PathTree.PathContextToken;
                if (token != null)
                {
                    writer.WriteElementString("path", token.Path);
                }
                else
                {
                    writer.WriteStartElement("string");
                    // Keeps a string of spaces when the file is read again.
                    writer.WriteAttributeString("xml", "space", null, "preserve");
                    writer.WriteString((string)component);
                    writer.WriteEndElement();
                }
            }
        }

        #endregion
    }
}
