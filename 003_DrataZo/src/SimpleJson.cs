using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DrataZo
{
    /// <summary>
    /// The small JSON layer the sign-in code talks through, handing on to Newtonsoft.Json.
    /// Objects come back as Dictionary&lt;string, object&gt;, arrays as JsonArray, integers as
    /// long; strings stay strings (no date parsing).
    /// </summary>
    public static class SimpleJson
    {
        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T DeserializeObject<T>(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
            {
                return (T)ToObject(JToken.ReadFrom(reader));
            }
        }

        private static object ToObject(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in (JObject)token)
                    {
                        dictionary[property.Key] = ToObject(property.Value);
                    }
                    return dictionary;
                case JTokenType.Array:
                    var array = new JsonArray();
                    foreach (var item in token)
                    {
                        array.Add(ToObject(item));
                    }
                    return array;
                case JTokenType.Integer:
                    return token.Value<long>();
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
