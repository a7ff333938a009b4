using System;
using System.IO;
using DrataZo.GameObjects.Attributes;
using DrataZo.Undo;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// The attributes the devices a game runs on report: the mouse position, the accelerometer
    /// and the screen size. Expressions reach them as game.devices.attributes.&lt;id&gt;; the
    /// engine fills in their values while the game runs.
    /// </summary>
    public class Devices : IPathNode
    {
        private const string kDeviceAttributes =
            "<attributes>" +
            "<point id=\"mouse\"><real id=\"x\">0</real><real id=\"y\">0</real></point>" +
            "<attributes id=\"accelerometer\"><real id=\"x\">0</real><real id=\"y\">0</real><real id=\"z\">0</real></attributes>" +
            "<size id=\"screen\"><real id=\"width\">0</real><real id=\"height\">0</real></size>" +
            "</attributes>";

        public Devices()
        {
            using (UndoManager.IgnoreChanges())
            {
                Attributes = Serializer.ReadXml<AttributeList>(new StringReader(kDeviceAttributes));
            }
            Attributes.PathParent = this;
        }

        public AttributeList Attributes { get; set; }

        #region Traversal

        public IPathNode PathParent { get; set; }

        public string GetPathFromNode()
        {
            return "game.devices";
        }

        public string GetGUIPathFromNode()
        {
            return "game.devices";
        }

        public IPathNode GetNodeFromPath(string[] path, int depth)
        {
            if (depth < path.Length && path[depth] == "attributes")
            {
                return Attributes.GetNodeFromPath(path, depth + 1);
            }

            return this;
        }

        #endregion
    }
}
