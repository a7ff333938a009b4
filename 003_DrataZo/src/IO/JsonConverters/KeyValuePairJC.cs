/*
 * Writes a behaviour KeyValuePair as an object tagged with _type keyvaluepair, followed by its
 * type and id. A _children array holding its Attributes is added only when there is at least one
 * attribute.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Attributes;
    using DrataZo.GameObjects.Behaviors;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    public class KeyValuePairJC : JC<GameObjects.Behaviors.KeyValuePair>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var kv = (GameObjects.Behaviors.KeyValuePair)value;

            writer.WriteStartObject();

            // No SerializeAttributes call is made here, so the _type tag is written explicitly.
            SerializeAttribute(writer, serializer, "_type", "keyvaluepair");
            SerializeAttribute(writer, serializer, "type", kv.Type);
            SerializeAttribute(writer, serializer, "id", kv.Id);
            // With zero attributes the _children key is left out entirely rather than written as
            // an empty array.
            if (kv.Attributes.Count > 0)
            {
                writer.WritePropertyName("_children");
                writer.WriteStartArray();
                serializer.Serialize(writer, kv.Attributes);
                writer.WriteEndArray();
            }
            writer.WriteEndObject();
        }
    }
}
