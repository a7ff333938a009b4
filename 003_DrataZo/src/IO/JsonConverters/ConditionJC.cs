/*
 * Writes a Condition as an object that carries eventType, followed by a _children array holding
 * its Attributes and then its Predicate, each delegated to the serializer.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Behaviors;
    using Newtonsoft.Json;
    using System;

    public class ConditionJC : JC<Condition>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Condition cond = (Condition)value;
            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);

            SerializeAttribute(writer, serializer, "eventType", cond.EventType);
            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            // A null Attributes or Predicate is skipped rather than serialized, so _children may
            // be empty or hold one or both entries, always in this order.
            if (cond.Attributes != null)
            {
                serializer.Serialize(writer, cond.Attributes);
            }

            if (cond.Predicate != null)
            {
                serializer.Serialize(writer, cond.Predicate);
            }

            writer.WriteEndArray();
            writer.WriteEndObject();
        }
    }
}
