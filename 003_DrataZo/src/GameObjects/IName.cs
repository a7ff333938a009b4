/*
 * Gives a type a string Name that can be read and set.
 */
using System;

using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface IName
    {
        String Name { get; set; }
    }
}
