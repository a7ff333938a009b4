/*
 * Marks a type that owns a settable AttributeList of attributes.
 */
using DrataZo.GameObjects.Attributes;
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface IAttributeHolder
    {
        AttributeList Attributes { get; set; }
    }
}
