/*
 * A list identified by Id and linked to a ParentList, which removes attributes by their id string.
 */
using System;
using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;

namespace DrataZo.GameObjects
{
    public interface IAttributeList
    {
        String Id { get; set; }
        IAttributeList ParentList { get; set; }
        void RemoveAttribute(String id);
    }
}
