using DrataZo.IO;
using DrataZo.UI;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;


namespace DrataZo
{

    /// <summary>
    /// Class that handles all things project-related.  Can only have one project instance at any given time.
    /// </summary>
    public sealed partial class ProjectManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Saves the project, allowing user to select new save location
        /// </summary>
        public async Task<bool> SaveProjectAs()
        {
            var saved = false;

            string saveFileName = null;

            // The dialog must run on the UI thread; the chosen name is handed out through the
            // captured variable, and it stays null on cancel.
            await UIThread.Execute(() =>
            {
                var saveDlg = new SaveFileDialog();
                saveDlg.Filter = "DrataZo Project|*.gsproj";

                if(IsNewProject)
                {
                    saveDlg.FileName = ProjectManager.Instance.Game.Title;
                }
                else if(File.Exists(AbsoultePathToProjectFile))
                {
                    // The directory two levels up from the project file becomes the starting
                    // folder, so the dialog opens one level above the folder that holds the
                    // project.
                    saveDlg.InitialDirectory = Path.GetDirectoryName(AbsoultePathToProjectFile.Remove(AbsoultePathToProjectFile.LastIndexOf("\\")));
                    saveDlg.FileName = Path.GetFileNameWithoutExtension(AbsoultePathToProjectFile);
                }

                if (saveDlg.ShowDialog() == true)
                {
                    saveFileName = saveDlg.FileName;
                }
            }).ConfigureAwait(false);

            if (saveFileName != null)
            {
                var saveSuccessful = await SaveProject(saveFileName, XMLStorage.Instance, true, GameProjectFileFormat.Windows).ConfigureAwait(false);

                if(saveSuccessful)
                {
                    // Cleanup runs on the UI thread first, and then runs again below on whatever
                    // thread the awaits resumed on.
                    await UIThread.Execute(() => { CleanupLastNewProject(); }).ConfigureAwait(false);
                    saved = true;
                }
            }

            //now actually cleanup if we're saving a new project!
            if (saved)
            {
                CleanupLastNewProject();
            }

            return saved;
        }

        /// <summary>
        /// Saves the project to the given project file path
        /// </summary>
        /// <param name="projectFilePath">absolute path to the project file we want to save to</param>
        /// <param name="storage">the type of storage to save to</param>
        /// <param name="userSave">if this save is the result of user input</param>
        /// <param name="fileFormat">the file format to save the project in</param>
        /// <returns>True if the project was able to be saved, false otherwise</returns>
        public async Task<bool> SaveProject(string projectFilePath, Storage storage, bool userSave, GameProjectFileFormat fileFormat)
        {
            // The feedback is disposed on every return path, including failure.
            using (var feedback = new LongOperationFeedback("Saving project..."))
            {
                if (projectFilePath != null)
                {
                    // Any exception during the save is swallowed and reported only as a false
                    // result.
                    try
                    {
                        var projectDirectory = Path.GetDirectoryName(projectFilePath);
                        var fileName = Path.GetFileNameWithoutExtension(projectFilePath);
                        if (!File.Exists(projectFilePath))
                        {
                            // A path that does not exist yet gets a folder named after the file,
                            // so a first save creates its own project directory.
                            projectDirectory = Path.Combine(projectDirectory, fileName);
                        }

                        // For any format other than the default, the file name passed on is a
                        // single space rather than the project's own name.
                        if (fileFormat != default(GameProjectFileFormat))
                        {
                            fileName = " ";
                        }

                        //save project
                        var savedPath = await SaveProject(projectDirectory, fileName, storage, userSave, false, fileFormat).ConfigureAwait(false);
                        // A null or empty saved path counts as failure.
                        return !string.IsNullOrEmpty(savedPath);
                    }
                    catch(Exception)
                    { }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the path to the preview only for level preview
        /// </summary>
        public async Task<string> GetPreviewPath()
        {
            try
            {
                // Preview failures are ignored; the path returned may then be the one from an
                // earlier preview, or null.
                await Task.Run(async () => { await SavePreview(XMLStorage.Instance); }).ConfigureAwait(false);
            }
            catch (Exception)
            { }
            return m_previewPath;
        }

        /// <summary>
        /// Saves the project in place, or asks where to save it when it has no place yet.
        /// </summary>
        public async Task<bool> SaveProject()
        {
            using (var feedback = new LongOperationFeedback("Saving project..."))
            {
                // if it's a completely new project, auto-prompt to select save location
                if (IsNewProject || string.IsNullOrEmpty(AbsoultePathToProjectFile))
                {
                    // A project with no file location cannot be saved in place, so the user is
                    // asked for one. That path opens its own progress feedback inside this one.
                    return await SaveProjectAs().ConfigureAwait(false);
                }
                else
                {
                    //otherwise save project
                    return await SaveProject(false).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Saves the project asynchronously without blocking the UI.
        /// </summary>
        public async Task StartBackgroundProjectSave()
        {
            using (var feedback = new LongOperationFeedback("Saving for preview..."))
                await SavePreview(XMLStorage.Instance).ConfigureAwait(false);
        }
    }
}
