/*
 * Newtonsoft.Json converters for three editor object types, each writing one JSON object: first
 * the shared fields from JC<T>.SerializeAttributes, then a "_children" array. JC<T>.CanConvert
 * matches only the exact type T, so each converter handles its own class and not its subclasses.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;

using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects.Behaviors;
using Attribute = DrataZo.GameObjects.Attributes.Attribute;

namespace DrataZo.IO.JsonConverters
{
    public class ArrayAttributeJC : JC<ArrayAttribute>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            ArrayAttribute attribute = (ArrayAttribute)value;

            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);

            writer.WritePropertyName("_children");

            writer.WriteStartArray();
            // Each child is serialized on its own, so the array holds one element per entry of
            // ReadOnlyList, in list order; an empty list gives an empty array.
            foreach(Attribute child in attribute.ReadOnlyList)
            {
                serializer.Serialize(writer, child);
            }
            writer.WriteEndArray();

            writer.WriteEndObject();
        }
    }

    public class TableColumnAttributeJC : JC<TableColumnAttribute>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            TableColumnAttribute attribute = (TableColumnAttribute)value;

            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);

            writer.WritePropertyName("_children");

            writer.WriteStartArray();
            foreach (Attribute child in attribute.ReadOnlyList)
            {
                serializer.Serialize(writer, child);
            }
            writer.WriteEndArray();

            writer.WriteEndObject();
        }
    }

    public class InAppItemJC : JC<InAppItem>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            InAppItem item = (InAppItem)value;

            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);

            writer.WritePropertyName("_children");

            writer.WriteStartArray();
            // Unlike the loops above, the whole Attributes value goes to the serializer in a
            // single call, so whatever it writes for that value becomes the content of the array.
            serializer.Serialize(writer, item.Attributes);
            writer.WriteEndArray();

            writer.WriteEndObject();
        }
    }
}
