/*
 * Drop target contract: a handler shaped like DragEventHandler, and separate entry points for
 * external and internal data.
 */
using System.Windows;
using System.Windows.Controls;

using System.Xml.Serialization;

namespace DrataZo.GameObjects
{
    public interface IDropReceiver
    {
        void IDropReceiver_Drop(object sender, DragEventArgs e);
        void ReceiveExternalDrop(IDataObject data);
        void ReceiveInternalDrop(IDataObject data);
    }
}
