/*
 * One-method hook, PreSerialize, which takes no arguments and returns nothing.
 */
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface PreSerializable
    {
        void PreSerialize();
    }
}
