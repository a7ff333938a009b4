/*
 * Gives a type a string Id that can be read and set.
 */
using System;

using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface IId
    {
        String Id { get; set; }
    }
}
