using System;
using System.Linq;
using DrataZo.GameObjects.Attributes;
using DrataZo.Xaml;
using Attribute = DrataZo.GameObjects.Attributes.Attribute;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// Resolves attribute paths to the attributes they name. A path starts at "self" (the actor
    /// being edited, or else the prototype), "game" or "scene" (the scene being edited); an
    /// attribute of another actor is reached as scene.layers.&lt;layer Id&gt;.actors.&lt;actor
    /// Id&gt;.attributes…, one of a layer as scene.layers.&lt;layer Id&gt;.attributes….
    /// </summary>
    public static class PathTree
    {
        /// <summary>
        /// Set while a behavior is copied onto a prototype: the copy leaves out paths into the
        /// scene.
        /// </summary>
        public static bool FilterSceneKeypaths { get; set; }

        public static bool IsSceneKeypath(string path)
        {
            return path != null && path.StartsWith("scene.", StringComparison.Ordinal);
        }

        #region Path contexts

        /// <summary>
        /// Stands for a path in copied or stored content; it is resolved again when used.
        /// </summary>
        [Serializable]
        public class PathContextToken
        {
            public PathContextToken(IPathContext context) : this(context != null ? context.Path : null)
            {
            }

            public PathContextToken(string path)
            {
                Path = path;
            }

            public string Path { get; private set; }
        }

        /// <summary>
        /// A path and the attribute it names (null when nothing answers to it).
        /// </summary>
        public abstract class PathContext : IPathContext
        {
            protected PathContext(string path, Attribute target)
            {
                Path = path;
                Target = target;
            }

            public string Path { get; private set; }

            public Attribute Target { get; private set; }

            /// <summary>
            /// The names of the lists between the holder's attributes and the target, each
            /// followed by a dot ("position." for position.x); empty for a top-level attribute.
            /// </summary>
            public string ParentListString
            {
                get
                {
                    var text = String.Empty;
                    for (var list = Target == null ? null : Target.ParentList as Attribute;
                         list != null && list.ParentList != null;
                         list = list.ParentList as Attribute)
                    {
                        text = (list.Name ?? list.Id) + "." + text;
                    }
                    return text;
                }
            }
        }

        /// <summary>
        /// An attribute of the edited actor, of the game or of the scene.
        /// </summary>
        public class ShortFormPath : PathContext
        {
            public ShortFormPath(string path, Attribute target) : base(path, target)
            {
            }
        }

        /// <summary>
        /// An attribute of an actor in a layer of the scene.
        /// </summary>
        public class LongFormPath : PathContext
        {
            public LongFormPath(string path, Layer layer, Actor actor, Attribute target) : base(path, target)
            {
                Layer = layer;
                Actor = actor;
            }

            public Layer Layer { get; private set; }

            public Actor Actor { get; private set; }
        }

        /// <summary>
        /// An attribute of a layer of the scene.
        /// </summary>
        public class LayerAttributePath : PathContext
        {
            public LayerAttributePath(string path, Layer layer, Attribute target) : base(path, target)
            {
                Layer = layer;
            }

            public Layer Layer { get; private set; }
        }

        /// <summary>
        /// A table, shown by its path.
        /// </summary>
        public class TableFormPath : PathContext
        {
            public TableFormPath(string path, Attribute target) : base(path, target)
            {
            }
        }

        #endregion

        public static IPathContext GetPathContext(string path)
        {
            var parts = (path ?? String.Empty).Split('.');
            switch (parts[0])
            {
                case "game":
                    return ShortOrTable(path, Resolve(ProjectManager.Instance.Game, parts, 1));
                case "scene":
                    var scene = MainPage.Instance.CurrentScene;
                    if (scene != null && parts.Length > 3 && parts[1] == "layers")
                    {
                        var layer = scene.Layers.FirstOrDefault(l => l.Id == parts[2]);
                        if (parts.Length > 5 && parts[3] == "actors")
                        {
                            var actor = layer == null ? null : layer.Actors.FirstOrDefault(a => a.Id == parts[4]);
                            return new LongFormPath(path, layer, actor, Resolve(actor, parts, 5));
                        }
                        return new LayerAttributePath(path, layer, Resolve(layer, parts, 3));
                    }
                    return ShortOrTable(path, Resolve(scene, parts, 1));
                default:
                    var self = MainPage.Instance.CurrentActor ?? MainPage.Instance.CurrentPrototype;
                    return ShortOrTable(path, Resolve(self, parts, 1));
            }
        }

        private static Attribute Resolve(IPathNode root, string[] parts, int depth)
        {
            if (root == null || depth >= parts.Length)
            {
                return null;
            }
            return root.GetNodeFromPath(parts, depth) as Attribute;
        }

        private static IPathContext ShortOrTable(string path, Attribute target)
        {
            if (target is TableAttribute)
            {
                return new TableFormPath(path, target);
            }
            return new ShortFormPath(path, target);
        }
    }
}
