/*
 * A base WPF window that hooks keyboard shortcuts and routed command handlers into the editor's
 * open, save, undo, redo, print, quit and layering actions. RegisterCommands must be called to
 * attach the Ctrl+O, S, Z, Y, P and Q key bindings and their command bindings; the save-as and
 * layering handlers are not attached there. The handlers read shared singletons
 * (ProjectManager.Instance, UndoManager, MainPage.Instance and VectorFrame.Selected) to decide
 * whether a command is available and to do the work. Quitting goes through DisplayCloseDialog and
 * then the overridable ShutDown hook.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrataZo.Xaml.Controls;
using System.Windows.Media.Animation;
using DrataZo.Undo;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Interop;
using DrataZo.IO;
using Ionic.Zip;
using System.Security.Cryptography;
using Microsoft.Win32;
using DrataZo.UI;

namespace DrataZo.Xaml
{
    /// <summary>
    /// The handlers are protected, so a derived window can reuse them. ShutDown is virtual so a
    /// derived window can supply what quitting actually does.
    /// </summary>
    public class DrataZoWindow : Window
    {

        /// <summary>
        /// Each block pairs a KeyBinding (gesture to command) with a CommandBinding (command to its
        /// CanExecute and Executed handlers). Without the KeyBinding the shortcut does nothing.
        /// Without the CommandBinding the command has no handler on this window. A second call adds
        /// duplicate bindings.
        /// </summary>
        public void RegisterCommands()
        {


            #region OPEN
            KeyGesture open = new KeyGesture(Key.O, ModifierKeys.Control);
            KeyBinding openBinding = new KeyBinding(ApplicationCommands.Open, open);
            InputBindings.Add(openBinding);

            CommandBinding openApp = new CommandBinding(
                ApplicationCommands.Open,
                OpenExecuted,
                OpenCanExecute);

            CommandBindings.Add(openApp);
            #endregion

            #region Save
            KeyGesture saveKG = new KeyGesture(Key.S, ModifierKeys.Control);
            KeyBinding saveKB = new KeyBinding(ApplicationCommands.Save, saveKG);
            InputBindings.Add(saveKB);

            CommandBinding saveAppCmd = new CommandBinding(
                ApplicationCommands.Save,
                SaveExecuted,
                SaveCanExecute);

            CommandBindings.Add(saveAppCmd);
            #endregion

            #region Undo
            KeyGesture undoKG = new KeyGesture(Key.Z, ModifierKeys.Control);
            KeyBinding undoKB = new KeyBinding(ApplicationCommands.Undo, undoKG);
            InputBindings.Add(undoKB);

            CommandBinding undoAppCmd = new CommandBinding(
                ApplicationCommands.Undo,
                UndoExecuted,
                UndoCanExecute);

            CommandBindings.Add(undoAppCmd);
            #endregion

            #region Redo
            KeyGesture redoKG = new KeyGesture(Key.Y, ModifierKeys.Control);
            KeyBinding redoKB = new KeyBinding(ApplicationCommands.Redo, redoKG);
            InputBindings.Add(redoKB);

            CommandBinding redoAppCmd = new CommandBinding(
                ApplicationCommands.Redo,
                RedoExecuted,
                RedoCanExecute);

            CommandBindings.Add(redoAppCmd);
            #endregion

            #region Print
            KeyGesture printKG = new KeyGesture(Key.P, ModifierKeys.Control);
            KeyBinding PrintKB = new KeyBinding(ApplicationCommands.Print, printKG);
            InputBindings.Add(PrintKB);

            CommandBinding PrintAppCmd = new CommandBinding(
                ApplicationCommands.Print,
                PrintExecuted,
                PrintCanExecute);

            CommandBindings.Add(PrintAppCmd);
            #endregion

            #region Quit
            KeyGesture quitKG = new KeyGesture(Key.Q, ModifierKeys.Control);
            // Quit uses EditorCommands.Quit rather than a built-in ApplicationCommands entry, so
            // its binding follows the same pattern with a custom command.
            KeyBinding quitKB = new KeyBinding(EditorCommands.Quit, quitKG);
            InputBindings.Add(quitKB);

            CommandBinding quitAppCmd = new CommandBinding(
                EditorCommands.Quit,
                QuitExecuted,
                QuitCanExecute);

            CommandBindings.Add(quitAppCmd);
            #endregion
        }


        #region Bring Forwards/Backwards
        protected void BringForward_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // When a text box or rich text box has focus, the key press was used up by this
            // command. So a "+" TextInput event is made and sent through InputManager to the
            // focused element, letting typing go on. The handler then returns without changing any
            // layering.
            if (Keyboard.FocusedElement is TextBox || Keyboard.FocusedElement is RichTextBox)
            {
                TextCompositionEventArgs tInput = new TextCompositionEventArgs(Keyboard.PrimaryDevice, new TextComposition(InputManager.Current, Keyboard.FocusedElement, "+"));
                tInput.RoutedEvent = UIElement.TextInputEvent;
                InputManager.Current.ProcessInput(tInput);
                return;
            }

            // Both null checks are needed: a frame can be selected yet have no ActorData, and then
            // the request is not sent.
            if (VectorFrame.Selected == null)
                return;

            if (VectorFrame.Selected.ActorData == null)
                return;

            // The request goes to the selected frame's own ParentEditor, not to this window.
            VectorFrame.Selected.ParentEditor.RequestSendForward(VectorFrame.Selected);
        }

        protected void BringToFront_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (Keyboard.FocusedElement is TextBox || Keyboard.FocusedElement is RichTextBox)
            {
                TextCompositionEventArgs tInput = new TextCompositionEventArgs(Keyboard.PrimaryDevice, new TextComposition(InputManager.Current, Keyboard.FocusedElement, "+"));
                tInput.RoutedEvent = UIElement.TextInputEvent;
                InputManager.Current.ProcessInput(tInput);
                return;
            }

            if (VectorFrame.Selected == null)
                return;

            if (VectorFrame.Selected.ActorData == null)
                return;

            VectorFrame.Selected.ParentEditor.RequestSendToFront(VectorFrame.Selected);
        }

        protected void SendBackward_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Same text-box handling as the bring commands, except the character sent is "_".
            if (Keyboard.FocusedElement is TextBox || Keyboard.FocusedElement is RichTextBox)
            {
                TextCompositionEventArgs tInput = new TextCompositionEventArgs(Keyboard.PrimaryDevice, new TextComposition(InputManager.Current, Keyboard.FocusedElement, "_"));
                tInput.RoutedEvent = UIElement.TextInputEvent;
                InputManager.Current.ProcessInput(tInput);
                return;
            }

            if (VectorFrame.Selected == null)
                return;

            if (VectorFrame.Selected.ActorData == null)
                return;

            VectorFrame.Selected.ParentEditor.RequestSendBackward(VectorFrame.Selected);
        }

        protected void SendToBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (Keyboard.FocusedElement is TextBox || Keyboard.FocusedElement is RichTextBox)
            {
                TextCompositionEventArgs tInput = new TextCompositionEventArgs(Keyboard.PrimaryDevice, new TextComposition(InputManager.Current, Keyboard.FocusedElement, "_"));
                tInput.RoutedEvent = UIElement.TextInputEvent;
                InputManager.Current.ProcessInput(tInput);
                return;
            }

            if (VectorFrame.Selected == null)
                return;

            if (VectorFrame.Selected.ActorData == null)
                return;

            VectorFrame.Selected.ParentEditor.RequestSendToBack(VectorFrame.Selected);
        }

        /// <summary>
        /// Only checks that a frame is selected, not its ActorData. So a layering command can be
        /// enabled yet do nothing when the selected frame has no ActorData.
        /// </summary>
        protected void LayoutCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (VectorFrame.Selected == null)
            {
                e.CanExecute = false;
                e.Handled = true;
                return;
            }
            e.CanExecute = true;
            e.Handled = true;
        }
        #endregion


        protected void UndoCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Undo needs both available history and an active scene editor. With the scene editor
            // inactive, it stays disabled even if undo history exists.
            e.CanExecute = UndoManager.CanUndo && MainPage.Instance.SceneEditorActive;
            e.Handled = true;
        }

        protected void UndoExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            UndoManager.Undo();
            e.Handled = true;
        }

        protected void RedoCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same rule as undo: redo history plus an active scene editor.
            e.CanExecute = UndoManager.CanRedo && MainPage.Instance.SceneEditorActive;
            e.Handled = true;
        }

        protected void RedoExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            UndoManager.Redo();
            e.Handled = true;
        }

        protected void SaveCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Saving is enabled only while ProjectManager holds a loaded Game.
            e.CanExecute = !(ProjectManager.Instance.Game == null);
            e.Handled = true;
        }

        protected async void SaveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The dirty flag is cleared only when SaveProject reports success. A failed or
            // cancelled save leaves IsDirty true, so a later quit still prompts.
            if (await ProjectManager.Instance.SaveProject())
            {
                UndoManager.IsDirty = false;
            }
            e.Handled = true;
        }

        protected void SaveAsCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !(ProjectManager.Instance.Game == null);
        }

        protected async void SaveAsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Same success rule as Save: only a successful save-as clears the dirty flag.
            if (await ProjectManager.Instance.SaveProjectAs())
            {
                UndoManager.IsDirty = false;
            }
            e.Handled = true;
        }

        protected void PrintCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Print is always available, whatever the project state.
            e.CanExecute = true;
            e.Handled = true;
        }

        protected void PrintExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            PrintDialog pd = new PrintDialog();
            pd.ShowDialog();
        }

        protected void QuitCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        protected void QuitExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;

            // Defaults to true, so with no project loaded the app shuts down without asking.
            bool? shouldClose = true;
            if (ProjectManager.Instance.Game != null)
            {
                shouldClose = DisplayCloseDialog(true);
            }

            // Only an explicit true result closes. A false result, or null from a dialog closed
            // without a result, keeps the application running.
            if (shouldClose.GetValueOrDefault() && shouldClose.HasValue)
            {
                ShutDown();
            }
        }

        protected void OpenCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        protected async void OpenExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
            // A WinForms folder browser is used, so the user picks the project folder rather than
            // a file.
            var fbd = new System.Windows.Forms.FolderBrowserDialog();
            fbd.Description = "Pick your DrataZo Project Folder .gameproj";
            fbd.ShowNewFolderButton = false;


            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The current project is unloaded (argument false) before the main window's scene
                // is cleared and MainPage is shown. Then the load runs. If the folder holds no
                // .gsproj, FirstOrDefault returns null and the folder path itself is passed to
                // LoadProject. If it holds several, the first returned by GetFiles is used.
                await ProjectManager.Instance.UnloadCurrentProject(false);

                MainWindow mw = System.Windows.Application.Current.MainWindow as MainWindow;
                mw.CurrentScene = null;
                mw.MainFrame.Content = MainPage.Instance;

                // The project file is the .gsproj inside the picked folder.
                await ProjectManager.Instance.LoadProject(System.IO.Directory.GetFiles(fbd.SelectedPath, "*.gsproj").FirstOrDefault() ?? fbd.SelectedPath, XMLStorage.Instance);
            }
        }

        /// <summary>
        /// Returns true at once when UndoManager is not dirty. Otherwise it returns the close
        /// dialog's ShowDialog result. The argument only turns the dialog's Cancel button on or
        /// off.
        /// </summary>
        protected bool? DisplayCloseDialog(bool displayCancelButton)
        {
            try
            {
                if (UndoManager.IsDirty)
                {
                    //Display save/close/cancel dialog
                    CloseAppDialog caDialog = new CloseAppDialog();
                    caDialog.CancelButton.IsEnabled = displayCancelButton;
                    // Setting Owner ties the modal dialog to this window, so it stays on top of it
                    // while open.
                    caDialog.Owner = this;
                    return caDialog.ShowDialog();
                }
                return true;
            }
            catch{}
            return true;
        }

        /// <summary>
        /// Empty in this class, so QuitExecuted closes nothing unless a derived window overrides
        /// this.
        /// </summary>
        protected virtual void ShutDown()
        {
        }
    }
}
