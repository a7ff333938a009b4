/*
 * Writes a RealAttribute as a single flat JSON object holding only the SerializeAttributes output,
 * with no _children array.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Attributes;
    using Newtonsoft.Json;

    public class RealAttributeJC : JC<RealAttribute>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);

            writer.WriteEndObject();
        }
    }
}
