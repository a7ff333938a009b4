/*
 * Base control for elements that take dropped or pasted data. Both paths call the abstract
 * HandleReceive inside one undo transaction, so each drop or paste groups its changes.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using DrataZo.Undo;
using DrataZo.Utility;

namespace DrataZo.Xaml.CustomControls
{
    public abstract class ReceiverUserControl : UserControl, IReceiver
    {
        public abstract bool HandleReceive(object sender, object originalSource, IDataObject data, Point receivePosition, DragDropKeyStates keys = DragDropKeyStates.None);

        public ReceiverUserControl()
        {
            // Paste is always enabled through CanPaste; subclasses decide in HandleReceive what to
            // accept.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, HandlePaste, CanPaste));

            AllowDrop = true;

            Drop += this.HandleDrop;
        }

        public virtual void HandleDrop(object sender, DragEventArgs e)
        {
            using (UndoManager.BeginTransaction())
            {
                IDataObject data = e.Data;
                // The position is relative to this control, and the drag is ended on the main page
                // only when HandleReceive reports it handled the data.
                e.Handled = this.HandleReceive(sender, e.OriginalSource, data, e.GetPosition(this), e.KeyStates);

                if (e.Handled)
                    MainPage.Instance.EndDrag();
            }
        }

        public virtual void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        public virtual void HandlePaste(object sender, ExecutedRoutedEventArgs e)
        {
            using (UndoManager.BeginTransaction())
            {
                IInputElement target = Keyboard.FocusedElement;

                // Gets the in-app copied data while its tag is still on the system clipboard,
                // otherwise the system clipboard's own data. The focused element is passed as
                // sender, with no key states.
                IDataObject data = GSClipboard.GetDataObject();
                e.Handled = this.HandleReceive(target, e.OriginalSource, data, Mouse.GetPosition(this), DragDropKeyStates.None);
            }
        }
    }
}
