/*
 * Writes a behaviour Predicate as an object tagged with _type predicate, without calling
 * SerializeAttributes. The type key is always written, while mouseState and conditionType are
 * written only when non-empty. A _children array appears only when Attributes has entries.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects.Behaviors;
    using Newtonsoft.Json;
    using System;

    public class PredicateJC : JC<Predicate>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Predicate pred = (Predicate)value;

            writer.WriteStartObject();

            SerializeAttribute(writer, serializer, "_type", "predicate");
            // A null MouseState and an empty MouseState both drop the key, so the written keys
            // vary from predicate to predicate.
            if (pred.MouseState != null && pred.MouseState != "")
            {
                SerializeAttribute(writer, serializer, "mouseState", pred.MouseState);
            }
            SerializeAttribute(writer, serializer, "type", pred.Type);
            // The same null-or-empty rule applies to ConditionType; conditionType is written after
            // type.
            if (pred.ConditionType != null && pred.ConditionType != "")
            {
                SerializeAttribute(writer, serializer, "conditionType", pred.ConditionType);
            }
            // When there are no attributes there is no _children key at all, unlike the converters
            // that always open the array.
            if (pred.Attributes.Count > 0)
            {
                writer.WritePropertyName("_children");
                writer.WriteStartArray();
                serializer.Serialize(writer, pred.Attributes);
                writer.WriteEndArray();
            }
            writer.WriteEndObject();
        }
    }
}
