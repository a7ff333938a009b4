/*
 * One-method hook, PostDeserialize, which takes no arguments and returns nothing.
 */
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface PostDeserializable
    {
        void PostDeserialize();
    }
}
