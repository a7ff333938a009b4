/*
 * Writes an actor as a JSON object: its attributes, an optional prototype name, then a _children
 * array holding the attribute list, a behaviors entry when one applies, and an aspects entry that
 * is always present.
 */
using DrataZo.GameObjects;
using Newtonsoft.Json;
using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects.Behaviors;

namespace DrataZo.IO.JsonConverters {
    public class ActorJC : JC<Actor> {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            Actor actor = (Actor)value;
            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);
            // A null or empty prototype name leaves the prototype property out entirely.
            if (actor.Prototype != null && actor.Prototype != string.Empty) {
                SerializeAttribute(writer, serializer, "prototype", actor.Prototype);
            }
            writer.WritePropertyName("_children");
            writer.WriteStartArray();
            serializer.Serialize(writer, actor.Attributes);
            // The actor's own behaviors are written in full; otherwise, for an unlocked actor
            // whose prototype has behaviors, only an empty behaviors object carrying its _type is
            // written.
            if (actor.Behaviors != null && actor.Behaviors.Count > 0) {
                writer.WriteStartObject();
                SerializeAttribute(writer, serializer, "_type", "behaviors");
                if (actor.Behaviors.Count > 0) {
                    writer.WritePropertyName("_children");
                    writer.WriteStartArray();
                    foreach (Behavior behavior in actor.Behaviors) {
                        serializer.Serialize(writer, behavior);
                    }
                    writer.WriteEndArray();
                }
                writer.WriteEndObject();
            } else if (actor.Prototype != null && actor.Prototype != string.Empty) {
                if((actor.PrototypeInterface as Actor).Behaviors != null && (actor.PrototypeInterface as Actor).Behaviors.Count > 0) {
                    if (actor.Unlocked) {
                        writer.WriteStartObject();
                        SerializeAttribute(writer, serializer, "_type", "behaviors");
                        writer.WriteEndObject();
                    }
                }
            }
            // When the aspects are null or empty, a bare object with _type aspects still keeps an
            // aspects entry in the array.
            if (actor.Aspects != null && actor.Aspects.IsNotEmpty) {
                serializer.Serialize(writer, actor.Aspects);
            } else {
                writer.WriteStartObject();
                SerializeAttribute(writer, serializer, "_type", "aspects");
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }
    }
}
