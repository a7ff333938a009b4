/*
 * Exposes a model width as a double that can be set.
 */
using System.Xml.Serialization;


namespace DrataZo.GameObjects
{
    public interface IModelWidth
    {
        double ModelWidth { get; set; }
    }
}
