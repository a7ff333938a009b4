/*
 * Writes a MusicAttribute as a flat JSON object whose content comes entirely from
 * SerializeAttributes; no file record or _children array appears.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Attributes;
    using Newtonsoft.Json;

    public class MusicAttributeJC : JC<MusicAttribute>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);

            writer.WriteEndObject();
        }
    }
}
