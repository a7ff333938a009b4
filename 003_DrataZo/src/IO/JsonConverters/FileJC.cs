/*
 * Writes a FileRecord as a flat object: the SerializeAttributes output followed by a size entry
 * taken from record.Size, with no _children array.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Resources;
    using Newtonsoft.Json;

    public class FileJC : JC<FileRecord>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            FileRecord record = (FileRecord)value;

            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);
            SerializeAttribute(writer, serializer, "size", record.Size);

            writer.WriteEndObject();
        }
    }
}
