/*
 * Writes a Layer as an object whose _children array holds an actors group, with each actor passed
 * to the serializer, followed by the layer's Attributes.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects;
    using Newtonsoft.Json;

    public class LayerJC : JC<Layer>
    {
        public override void WriteJson(JsonWriter writer, object subvalue, JsonSerializer serializer)
        {
            Layer value = (Layer)subvalue;
            writer.WriteStartObject();
            SerializeAttributes(writer, value, serializer);

            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            // The actors group is always written; a layer with no actors gets an empty _children
            // array inside it.
            writer.WriteStartObject();
            SerializeAttribute(writer, serializer, "_type", "actors");
            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            foreach (var act in value.Actors)
            {
                serializer.Serialize(writer, act);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();

            // The attributes follow the actors group inside the same outer array, so actors always
            // come first.
            serializer.Serialize(writer, value.Attributes);
            writer.WriteEndArray();
            writer.WriteEndObject();
        }
    }
}
