/*
 * Exposes a PGFVersion string that can be read and written.
 */
using System;
using System.Xml.Serialization;


namespace DrataZo.GameObjects
{
    public interface IPGFVersion
    {
        String PGFVersion { get; set; }
    }
}
