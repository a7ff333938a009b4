/*
 * Writes a SizeAttribute as an object whose _children array holds every entry of its ReadOnlyList.
 * Each entry is passed back to the serializer, which picks the converter for its type.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Attributes;
    using Newtonsoft.Json;

    public class SizeAttributeJC : JC<SizeAttribute>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var attr = (SizeAttribute)value;
            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);

            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            // An empty ReadOnlyList still writes the _children key, with an empty array.
            foreach (var subattr in attr.ReadOnlyList)
                serializer.Serialize(writer, subattr);

            writer.WriteEndArray();
            writer.WriteEndObject();
        }
    }
}
