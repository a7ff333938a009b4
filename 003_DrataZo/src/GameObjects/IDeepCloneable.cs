/*
 * Requires a DeepClone method whose result is typed as an Attribute.
 */
using System;

using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface IDeepCloneable
    {
        Attributes.Attribute DeepClone();
    }
}
