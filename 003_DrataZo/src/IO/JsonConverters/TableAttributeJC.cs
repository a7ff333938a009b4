/*
 * Writes a TableAttribute as a flat JSON object whose whole content is the SerializeAttributes
 * output, with no nested _children array.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Attributes;
    using Newtonsoft.Json;

    public class TableAttributeJC : JC<TableAttribute>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);
            
            writer.WriteEndObject();
        }
    }
}
