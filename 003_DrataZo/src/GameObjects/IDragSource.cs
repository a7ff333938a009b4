/*
 * Contract for a WPF drag origin: handlers for mouse down, up and move that fit MouseEventHandler,
 * plus BeginDrag to start the drag.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface IDragSource
    {
        void BeginDrag();
        void IDragSource_MouseDown(object sender, MouseEventArgs e);
        void IDragSource_MouseUp(object sender, MouseEventArgs e);
        void IDragSource_MouseMove(object sender, MouseEventArgs e);
    }
}
