/*
 * Lets a type expose an Aspects object that can be read or replaced.
 */
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface IAspectHolder
    {
        Aspects Aspects { get; set; }
    }
}
