/*
 * One-method hook, PostSerialize, which takes no arguments and returns nothing.
 */
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface PostSerializable
    {
        void PostSerialize();
    }
}
