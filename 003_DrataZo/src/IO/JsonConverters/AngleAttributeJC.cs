/*
 * Writes an angle attribute as one JSON object holding only what the base converter's
 * SerializeAttributes emits, with no children.
 */
using DrataZo.GameObjects.Attributes;
using Newtonsoft.Json;

namespace DrataZo.IO.JsonConverters {
    public class AngleAttributeJC : JC<AngleAttribute> {

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);
            writer.WriteEndObject();
        }
    }
}
