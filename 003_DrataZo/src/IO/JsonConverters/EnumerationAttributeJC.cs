/*
 * Writes an EnumerationAttribute as one flat JSON object holding only what SerializeAttributes
 * emits, with no _children array or extra keys.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Attributes;
    using Newtonsoft.Json;

    public class EnumerationAttributeJC : JC<EnumerationAttribute>
    {

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);

            writer.WriteEndObject();
        }
    }
}
