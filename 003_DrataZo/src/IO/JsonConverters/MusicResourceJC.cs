/*
 * Writes a MusicResource as an object whose _children array holds its MusicFileRecord, which is
 * delegated to the serializer.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Resources;
    using Newtonsoft.Json;

    public class MusicResourceJC : JC<MusicResource>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            MusicResource res= (MusicResource)value;
            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);

            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            // A null MusicFileRecord leaves _children as an empty array instead of adding an
            // entry, so the key is present either way.
            if(res.MusicFileRecord != null)
                serializer.Serialize(writer, res.MusicFileRecord);

            writer.WriteEndArray();

            writer.WriteEndObject();
        }
    }
}
