/*
 * Exposes the Uri of a bitmap as a read-only property.
 */
using System;

using System.Xml.Serialization;


namespace DrataZo.GameObjects
{
    public interface IImageUriHolder
    {
        Uri BitmapUri { get; }
    }
}
