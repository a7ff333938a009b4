/*
 * Writes Graphics as an object from SerializeAttributes, followed by a _children array holding
 * only value.Attributes. The Attributes are handed to the serializer, so the converter for that
 * collection's type writes them.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects;
    using Newtonsoft.Json;

    public class GraphicsJC : JC<Graphics>
    {
        public override void WriteJson(JsonWriter writer, object subValue, JsonSerializer serializer)
        {
            Graphics value = (Graphics)subValue;
            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);

            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            serializer.Serialize(writer, value.Attributes);

            writer.WriteEndArray();
            writer.WriteEndObject();
        }
    }
}
