using System.Collections.Generic;

namespace DrataZo
{
    /// <summary>
    /// A JSON array as SimpleJson reads it.
    /// </summary>
    public class JsonArray : List<object>
    {
    }
}
