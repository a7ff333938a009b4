/*
 * Writes an IndexAttribute as a flat JSON object whose only content is what SerializeAttributes
 * writes; no _children array is produced.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Attributes;
    using Newtonsoft.Json;

    public class IndexAttributeJC : JC<IndexAttribute>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);

            writer.WriteEndObject();
        }
    }
}
