/*
 * Writes the asset collection as an object whose _children array always holds exactly two group
 * objects, sounds first and then images, even when the collections are empty.
 */
using DrataZo.GameObjects.Resources;
using Newtonsoft.Json;

namespace DrataZo.IO.JsonConverters {
    public class AssetsJC : JC<Assets> {

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            Assets assets = (Assets)value;
            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);
            writer.WritePropertyName("_children");
            writer.WriteStartArray();
            writer.WriteStartObject();
            SerializeAttribute(writer, serializer, "_type", "sounds");
            writer.WritePropertyName("_children");
            writer.WriteStartArray();
            // Sound effects and music share the one sounds group: every entry of Sounds is written
            // before those of Music, and no separate music group exists.
            foreach (Resource sound in assets.Sounds) {
                serializer.Serialize(writer, sound);
            }
            foreach (Resource music in assets.Music) {
                serializer.Serialize(writer, music);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
            writer.WriteStartObject();
            SerializeAttribute(writer, serializer, "_type", "images");
            writer.WritePropertyName("_children");
            writer.WriteStartArray();
            foreach (Resource image in assets.Images) {
                serializer.Serialize(writer, image);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
            writer.WriteEndArray();
            writer.WriteEndObject();
        }
    }
}
