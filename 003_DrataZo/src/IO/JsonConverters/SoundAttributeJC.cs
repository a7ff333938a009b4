/*
 * Writes a SoundAttribute as one flat JSON object filled only by SerializeAttributes; no file
 * record or _children array is written.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Attributes;
    using Newtonsoft.Json;

    public class SoundAttributeJC : JC<SoundAttribute>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);

            writer.WriteEndObject();
        }
    }
}
