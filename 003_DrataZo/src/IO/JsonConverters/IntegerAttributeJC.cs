/*
 * Writes an IntegerAttribute as one JSON object containing just the SerializeAttributes output,
 * with no _children array or extra keys.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Attributes;
    using Newtonsoft.Json;

    public class IntegerAttributeJC : JC<IntegerAttribute>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);

            writer.WriteEndObject();
        }
    }
}
