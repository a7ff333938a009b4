/*
 * Drop and paste target contract: a handler shaped like DragEventHandler, CanExecute and Executed
 * handlers for paste, and HandleReceive, which takes the data, the position and the key state.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace DrataZo.Xaml.CustomControls
{
    public interface IReceiver
    {
        void HandleDrop(Object sender, DragEventArgs e);

        void CanPaste(Object sender, CanExecuteRoutedEventArgs e);
        void HandlePaste(Object sender, ExecutedRoutedEventArgs e);

        bool HandleReceive(Object sender, Object originalSource, IDataObject data, Point receivePosition, DragDropKeyStates keys);
    } 
}
