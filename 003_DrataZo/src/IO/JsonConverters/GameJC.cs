/*
 * Writes a Game as an object with an optional title and a _children array of typed group objects
 * in a fixed order. Text fields become small objects holding _type and _text, and are skipped when
 * null or empty. resolutionIndependence and resolution are always written through ToString.
 * Prototypes and plugins are serialized in full, scenes appear only as id and label stubs, and the
 * Game's own Attributes close the array.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects;
    using Newtonsoft.Json;
    using System.Linq;

    public class GameJC : JC<Game>
    {
        public override void WriteJson(JsonWriter writer, object subvalue, JsonSerializer serializer)
        {
            Game value = (Game)subvalue;

            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);

            // A null title and an empty title both leave out the title key entirely, instead of
            // writing an empty string.
            if (value.Title != null && value.Title != "")
            {
                SerializeAttribute(writer, serializer, "title", value.Title);
            }
            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            // Children appear in this order: tags, resolutionIndependence, instructions,
            // resolution, longDescription, prototypes, plugins, scenes, attributes. When an
            // optional entry is skipped, the others keep their relative order.
            if (value.Tags != null && value.Tags != "")
            {
                writer.WriteStartObject();
                SerializeAttribute(writer, serializer, "_type", "tags");
                SerializeAttribute(writer, serializer, "_text", value.Tags);
                writer.WriteEndObject();
            }
            writer.WriteStartObject();
            SerializeAttribute(writer, serializer, "_type", "resolutionIndependence");
            SerializeAttribute(writer, serializer, "_text", value.ResolutionIndependence.ToString());
            writer.WriteEndObject();

            if (value.Instructions != null && value.Instructions != "")
            {
                writer.WriteStartObject();
                SerializeAttribute(writer, serializer, "_type", "instructions");
                SerializeAttribute(writer, serializer, "_text", value.Instructions);
                writer.WriteEndObject();
            }
            writer.WriteStartObject();
            SerializeAttribute(writer, serializer, "_type", "resolution");
            SerializeAttribute(writer, serializer, "_text", value.Resolution.ToString());
            writer.WriteEndObject();

            if (value.Description != null && value.Description != "")
            {
                writer.WriteStartObject();
                SerializeAttribute(writer, serializer, "_type", "longDescription");
                SerializeAttribute(writer, serializer, "_text", value.Description);
                writer.WriteEndObject();
            }
            writer.WriteStartObject();
            SerializeAttribute(writer, serializer, "_type", "prototypes");
            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            foreach (var pr in value.PrototypeReferences)
            {
                // Each reference is matched by Id against ProjectManager.Instance.Game rather than
                // against value, so the written prototype comes from that game. Find returns null
                // when no Id matches. The order of the reference list, including any duplicates,
                // carries straight into the output.
                serializer.Serialize(
                    writer,
                    ProjectManager.Instance.Game.Prototypes.ToList().Find(x => x.Id == pr.Id));
            }
            writer.WriteEndArray();
            writer.WriteEndObject();

            writer.WriteStartObject();
            SerializeAttribute(writer, serializer, "_type", "plugins");
            writer.WritePropertyName("_children");
            writer.WriteStartArray();
            foreach (var plg in value.Plugins.ReadOnlyList)
            {
                serializer.Serialize(
                    writer,
                   plg);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();

            writer.WriteStartObject();
            SerializeAttribute(writer, serializer, "_type", "scenes");
            writer.WritePropertyName("_children");
            writer.WriteStartArray();

            // Only the id and the Name (under the key label) of each scene are written here, so
            // none of a scene's layers or attributes enter this object.
            foreach (var scene in value.Scenes)
            {
                writer.WriteStartObject();
                SerializeAttribute(writer, serializer, "_type", "scene");
                SerializeAttribute(writer, serializer, "id", scene.Id);
                SerializeAttribute(writer, serializer, "label", scene.Name);
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
            writer.WriteEndObject();

            // The game's attributes are always the last element of _children.
            serializer.Serialize(writer, value.Attributes);

            writer.WriteEndArray();
            writer.WriteEndObject();
        }
    }
}
