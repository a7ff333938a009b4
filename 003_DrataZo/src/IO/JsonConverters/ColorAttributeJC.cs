/*
 * Writes a ColorAttribute as an object whose _children array holds each entry of its ReadOnlyList.
 * Each entry is passed back to the serializer, so the converter for that entry's type writes it.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Attributes;
    using Newtonsoft.Json;

    public class ColorAttributeJC : JC<ColorAttribute>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var attr = (ColorAttribute)value;
            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);

            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            // An empty ReadOnlyList still yields an empty _children array rather than leaving the
            // key out.
            foreach (var subattr in attr.ReadOnlyList)
                serializer.Serialize(writer, subattr);

            writer.WriteEndArray();
            writer.WriteEndObject();
        }
    }
}
