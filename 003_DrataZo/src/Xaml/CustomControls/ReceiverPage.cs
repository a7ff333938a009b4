/*
 * Lets a page accept data both by drag-and-drop and by the Paste command, and sends both into one
 * abstract HandleReceive for subclasses to implement. The constructor wires the Paste binding and
 * the Drop event. Each handler wraps the receive call in an undo transaction, so a subclass's
 * changes are grouped as one step.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace DrataZo.Xaml.CustomControls
{
    public abstract class ReceiverPage : Page, IReceiver
    {
        /// <summary>
        /// Returns whether the data was consumed; that result becomes the event's Handled flag in
        /// both callers.
        /// </summary>
        public abstract bool HandleReceive(object sender, object originalSource, IDataObject data,
            Point receivePosition, DragDropKeyStates keys = DragDropKeyStates.None);

        public ReceiverPage()
        {
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, HandlePaste, CanPaste));

            this.AllowDrop = true;
            this.Drop += HandleDrop;
        }

        public virtual void HandleDrop(object sender, DragEventArgs e)
        {
            using (Undo.UndoManager.BeginTransaction())
            {
                var data = e.Data;
                e.Handled = HandleReceive(sender, e.OriginalSource, data,
                    e.GetPosition(this), e.KeyStates);

                // The drag is ended only when the drop was accepted.
                if (e.Handled)
                {
                    MainPage.Instance.EndDrag();
                }
            }
        }

        public virtual void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            // Paste is always offered here; whether it does anything is decided later by
            // HandleReceive.
            e.CanExecute = true;
            e.Handled = true;
        }

        public virtual void HandlePaste(object sender, ExecutedRoutedEventArgs e)
        {
            using (Undo.UndoManager.BeginTransaction())
            {
                var target = Keyboard.FocusedElement;
                var data = Utility.GSClipboard.GetDataObject();
                // No key states are passed for a paste, so keys takes its None default; the
                // position is the mouse relative to this page.
                e.Handled = HandleReceive(target, e.OriginalSource, data,
                    Mouse.GetPosition(this));

                // An unhandled paste is forwarded to a different receiver within the same
                // transaction; skipping the sender == this case avoids calling this method on
                // itself again.
                if (!e.Handled &&
                    sender != this && 
                    sender is IReceiver)
                {
                    (sender as IReceiver).HandlePaste(sender, e);
                }
            }
        }
    }
}
