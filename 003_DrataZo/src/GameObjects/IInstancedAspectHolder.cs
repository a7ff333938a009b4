/*
 * An aspect holder that also exposes the aspect holder of a prototype.
 */
using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface IInstancedAspectHolder : IAspectHolder
    {
        IAspectHolder PrototypeAspectInterface { get; }
    }
}
