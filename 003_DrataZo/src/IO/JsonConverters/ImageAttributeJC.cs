/*
 * Writes an ImageAttribute as one JSON object filled only by SerializeAttributes; nothing is
 * nested in a _children array.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Attributes;
    using Newtonsoft.Json;

    public class ImageAttributeJC : JC<ImageAttribute>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);

            writer.WriteEndObject();
        }
    }
}
