/*
 * Writes a TextAttribute as one JSON object containing only what SerializeAttributes emits, with
 * no _children array or extra keys.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Attributes;
    using Newtonsoft.Json;

    public class TextAttributeJC : JC<TextAttribute>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);

            writer.WriteEndObject();
        }
    }
}
