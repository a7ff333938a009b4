using System.Collections.Generic;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// The NextPrev choices, in the order they are offered.
    /// </summary>
    public class NextPrevList : List<NextPrev>
    {
    }
}
