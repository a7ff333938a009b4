/*
 * Gives a type a string Text that can be read and set.
 */
using System;

using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface IText
    {
        String Text { get; set; }
    }
}
