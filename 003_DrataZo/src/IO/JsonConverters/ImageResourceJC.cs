/*
 * Writes an ImageResource as an object whose _children array holds its FileRecord, which the
 * serializer writes with the converter for that record's type.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects;
    using DrataZo.GameObjects.Resources;
    using Newtonsoft.Json;

    public class ImageResourceJC : JC<ImageResource>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            ImageResource res = (ImageResource)value;
            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);

            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            // The array always receives exactly one entry, the image's FileRecord, with no
            // condition around the call.
            serializer.Serialize(writer, res.FileRecord);

            writer.WriteEndArray();

            writer.WriteEndObject();
        }
    }
}
