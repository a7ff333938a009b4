/*
 * Mirrors the receiving page for a tree view: drops and Paste commands both end in the abstract
 * HandleReceive, each inside an undo transaction. The constructor registers the Paste command
 * binding, enables dropping and subscribes HandleDrop to Drop.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace DrataZo.Xaml.CustomControls
{
    public abstract class ReceiverTreeView : TreeView, IReceiver
    {
        public ReceiverTreeView()
        {
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, HandlePaste, CanPaste));

            this.AllowDrop = true;
            this.Drop += HandleDrop;
        }

        /// <summary>
        /// Subclasses return true when they took the data; a false result leaves the drag running
        /// and lets a paste pass on.
        /// </summary>
        public abstract bool HandleReceive(object sender, object originalSource, IDataObject data,
            Point receivePosition, DragDropKeyStates keys = DragDropKeyStates.None);

        public virtual void HandleDrop(object sender, DragEventArgs e)
        {
            using (Undo.UndoManager.BeginTransaction())
            {
                var data = e.Data;

                // The drop point is relative to this tree view, and the drag's key states are
                // passed through.
                e.Handled = HandleReceive(sender, e.OriginalSource, data,
                    e.GetPosition(this), e.KeyStates);

                if (e.Handled)
                {
                    // Only an accepted drop ends the drag.
                    MainPage.Instance.EndDrag();
                }
            }
        }

        public virtual void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute is unconditionally true, so Paste stays enabled even when the clipboard
            // is empty.
            e.CanExecute = true;
            e.Handled = true;
        }

        public virtual void HandlePaste(object sender, ExecutedRoutedEventArgs e)
        {
            using (Undo.UndoManager.BeginTransaction())
            {
                var target = Keyboard.FocusedElement;
                var data = Utility.GSClipboard.GetDataObject();
                // The focused element, not the command sender, is passed as the receive target,
                // and the clipboard is read through GSClipboard.
                e.Handled = HandleReceive(target, e.OriginalSource, data,
                    Mouse.GetPosition(this));

                // If this tree view declines the paste, another IReceiver sender gets a chance to
                // handle it; without the sender != this check, this method would call itself
                // again.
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
