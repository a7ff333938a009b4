/*
 * Writes an aspects object, adding a _children array only when the aspects report that they have
 * content.
 */
using DrataZo.GameObjects;
using Newtonsoft.Json;

namespace DrataZo.IO.JsonConverters {
    public class AspectsJC : JC<Aspects>{
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            Aspects aspects = (Aspects)value;

            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);

            if (aspects.IsNotEmpty) {
                writer.WritePropertyName("_children");
                writer.WriteStartArray();
                // Graphics, motion and physics are written in that fixed order, each only when it
                // exists and holds at least one attribute, so an aspect without attributes never
                // appears as a child.
                if (aspects.Graphics != null && aspects.Graphics.Attributes != null && aspects.Graphics.Attributes.Count > 0) {
                    serializer.Serialize(writer, aspects.Graphics);
                }
                if (aspects.Motion != null && aspects.Motion.Attributes != null && aspects.Motion.Attributes.Count > 0) {
                    serializer.Serialize(writer, aspects.Motion);
                }
                if (aspects.Physics != null && aspects.Physics.Attributes != null && aspects.Physics.Attributes.Count > 0) {
                    serializer.Serialize(writer, aspects.Physics);
                }
                writer.WriteEndArray();
            }

            writer.WriteEndObject();
        }
    }
}
