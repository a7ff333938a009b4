using System;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// One choice of the Change Scene behavior that is not a scene itself: the next scene, the
    /// previous scene, or the scene at an index.
    /// </summary>
    public class NextPrev : IId, IName
    {
        public NextPrev(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
