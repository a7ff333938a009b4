/*
 * Writes a SoundResource as an object whose _children array holds at most one file record. The
 * record is chosen by the static Storage.PublishForPreview flag.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects;
    using DrataZo.GameObjects.Resources;
    using Newtonsoft.Json;

    public class SoundResourceJC : JC<SoundResource>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            SoundResource res = (SoundResource)value;
            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);

            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            // Making sure we don't try and serialize null files
            if(res.OggFileRecord != null)
            {
                // The flag is a static on Storage, so the same resource writes differently
                // depending on how the flag was set before serialization. In preview mode the
                // WavFileRecord is written, or nothing if it is null. A null OggFileRecord empties
                // the array even when a wav is present.
                if (Storage.PublishForPreview)
                {
                    // We always replace .oggs with .wavs for previews
                    if (res.WavFileRecord != null)
                        serializer.Serialize(writer, res.WavFileRecord);
                }
                else
                {
                    serializer.Serialize(writer, res.OggFileRecord);
                }
            }

            writer.WriteEndArray();

            writer.WriteEndObject();
        }
    }
}
