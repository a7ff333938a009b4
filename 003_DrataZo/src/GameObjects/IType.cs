/*
 * Exposes a read-only Type string, which is a String and not System.Type.
 */
using System;

using System.Xml.Serialization;


namespace DrataZo.GameObjects
{
    public interface IType
    {
        String Type { get; }
    }
}
