/*
 * Writes an attribute list as a JSON object followed, when it has entries, by a _children array
 * with each attribute serialized in list order.
 */
using System;
using DrataZo.GameObjects.Attributes;
using Newtonsoft.Json;
using Attribute = DrataZo.GameObjects.Attributes.Attribute;

namespace DrataZo.IO.JsonConverters {
    public class AttributeListJC : JC<AttributeList> {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            AttributeList list = (AttributeList)value;

            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);
            // An empty list produces no _children property at all rather than an empty array.
            if (list.Count > 0) {
                writer.WritePropertyName("_children");
                writer.WriteStartArray();
                foreach (Attribute att in list.ReadOnlyList) {
                    serializer.Serialize(writer, att);
                }
                writer.WriteEndArray();
            }
            writer.WriteEndObject();
        }
    }
}
