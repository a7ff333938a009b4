/*
 * Writes GameInfo as a flat JSON object containing only the SerializeAttributes output, with no
 * children or additional keys.
 */
namespace DrataZo.IO.JsonConverters
{
    using DrataZo.GameObjects;
    using Newtonsoft.Json;

    public class GameInfoJC : JC<GameInfo>
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            SerializeAttributes(writer, value, serializer);

            writer.WriteEndObject();
        }
    }
}
