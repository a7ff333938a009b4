/*
 * Node linked to a parent that builds path strings and resolves a node from path segments,
 * starting at a given depth.
 */
using System;

using System.Xml.Serialization;


namespace DrataZo.GameObjects
{
    public interface IPathNode
    {
        IPathNode PathParent { get; set; }

        String GetPathFromNode();

        String GetGUIPathFromNode();

        IPathNode GetNodeFromPath(String[] path, int depth);
    }
}
