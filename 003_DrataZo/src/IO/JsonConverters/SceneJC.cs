/*
 * Writes a Scene as an object whose _children array holds a layers group, with each layer handed
 * to the serializer, followed by the scene's Attributes.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects;
    using Newtonsoft.Json;

    public class SceneJC : JC<Scene>
    {
        public override void WriteJson(JsonWriter writer, object subValue, JsonSerializer serializer)
        {
            Scene value = (Scene)subValue;
            writer.WriteStartObject();
            // subValue and value are the same object, so SerializeAttributes receives the scene
            // itself either way.
            SerializeAttributes(writer, subValue, serializer);

            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            // The layers group is written even when the scene has no layers; in that case its
            // _children array is empty.
            writer.WriteStartObject();
            SerializeAttribute(writer, serializer, "_type", "layers");
            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            foreach (var layer in value.Layers)
            {
                serializer.Serialize(writer, layer);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();

            // The attributes come after the layers group inside the same outer array.
            serializer.Serialize(writer, value.Attributes);

            writer.WriteEndArray();
            writer.WriteEndObject();
        }
    }
}
