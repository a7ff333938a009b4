/*
 * An attribute holder that also gives read-only access to its prototype's IAttributeHolder.
 */
using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface IInstancedAttributeHolder : IAttributeHolder
    {
        IAttributeHolder PrototypeInterface { get; }
    }
}
