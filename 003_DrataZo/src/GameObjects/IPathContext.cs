/*
 * Read-only path context: the path string, the parent list as a string, and the target Attribute.
 */
using System;

using System.Xml.Serialization;
using DrataZo.GameObjects.Attributes;

namespace DrataZo.GameObjects
{
    public interface IPathContext
    {
        String Path { get; }
        String ParentListString { get; }
        Attributes.Attribute Target { get; }
    }
}
