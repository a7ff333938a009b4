/*
 * CloseAppDialog asks whether to save the current project before the app closes. The constructor
 * binds the question text to the game's title. "Don't save" returns true at once. "Save" first
 * asks for a file path when the project is new, and otherwise saves in place. It then sets
 * DialogResult to the outcome of the save. CancelButton is exposed so callers can reach the
 * dialog's cancel control.
 */
using System.Windows;
using System.Windows.Controls;
using WindowsForms = System.Windows.Forms;
using System.IO;
using DrataZo.IO;
using DrataZo.GameObjects;
using System.Windows.Data;

namespace DrataZo.Xaml
{
    /// <summary>
    /// Interaction logic for CloseAppDialog.xaml
    /// </summary>
    public partial class CloseAppDialog : Window
    {
        public CloseAppDialog()
        {
            InitializeComponent();

            // The binding follows the game's Title, so the question updates if the title changes.
            // The "SaveString" resource supplies the format that wraps the title.
            var binding = new Binding();
            binding.Source = ProjectManager.Instance.Game;
            binding.Path = new PropertyPath(nameof(Game.Title));
            binding.StringFormat = Resources["SaveString"].ToString();
            m_SaveQuestion.SetBinding(TextBlock.TextProperty, binding);
        }

        public Button CancelButton
        {
            get { return m_cancelButton; }
        }

        private void DontSaveButton_Click(object sender, RoutedEventArgs e)
        {
            // True tells the caller it may close without saving.
            this.DialogResult = true;
        }

        async private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // This stays false if the user dismisses the file dialog, so the caller gets false.
            var saveResult = false;

            // if they go to save their project, but it doesn't have a
            // home yet, we need to prompt them.
            if (ProjectManager.Instance.IsNewProject)
            {
                var saveDialog = new WindowsForms.SaveFileDialog();
                saveDialog.Filter = "DrataZo Project|*.gsproj";

                if (ProjectManager.Instance.IsNewProject)
                    saveDialog.FileName = ProjectManager.Instance.Game.Title;
                else if (File.Exists(ProjectManager.Instance.AbsoultePathToProjectFile))
                {
                    saveDialog.InitialDirectory = Path.GetDirectoryName(ProjectManager.Instance.AbsoultePathToProjectFile);
                    saveDialog.FileName = Path.GetFileNameWithoutExtension(ProjectManager.Instance.AbsoultePathToProjectFile);
                }

                // The save runs only when the user confirms a path.
                if (saveDialog.ShowDialog() == WindowsForms.DialogResult.OK)
                    saveResult = await ProjectManager.Instance.SaveProject(saveDialog.FileName, XMLStorage.Instance, true, GameProjectFileFormat.Windows);
            }
            else
            {
                // An existing project is saved to its current file.
                saveResult = await ProjectManager.Instance.SaveProject(true);
            }

            await UIThread.Execute(() =>
            {
                // Setting DialogResult throws InvalidOperationException if the window is no longer
                // shown as a dialog. The exception is swallowed here.
                try
                {
                    this.DialogResult = saveResult;
                }
                catch (System.Exception)
                {
                }
            });
        }
    }
}
