/*
 * Exposes a GSCVersion string that can be read and written.
 */
using System;
using System.Xml.Serialization;


namespace DrataZo.GameObjects
{
    public interface IGSCVersion
    {
        String GSCVersion { get; set; }
    }
}
