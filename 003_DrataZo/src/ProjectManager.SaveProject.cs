/*
 * Saves the open project on a background thread and, when the target folder already exists,
 * protects it with a backup that is restored if the save fails. SaveProject shows progress
 * feedback and hands the work to SaveProjectTask. SaveProjectTask checks the target folder, backs
 * up and clears the old files, writes through BaseSaveProject and makes sure the .gsproj file
 * exists. It then drops or restores the backup. Message boxes go through UIThread.Execute because
 * the save runs off the UI thread. The file also unloads the current project and starts
 * publishing.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

using DrataZo.GameObjects;
using DrataZo.GameObjects.Behaviors;
using DrataZo.IO;
using DrataZo.Utility;
using DrataZo.Xaml;
using DrataZo.Undo;
using DrataZo.UI;


namespace DrataZo
{
	public sealed partial class ProjectManager : INotifyPropertyChanged
	{
		/// <summary>
		/// Runs the save on a thread-pool thread while "Saving..." feedback is shown, and disposes
		/// the feedback once that task finishes. The result is the full project directory, or null
		/// when the save stops or fails.
		/// </summary>
		public async Task<string> SaveProject(string projectDirectory, string fileName, DrataZo.IO.Storage storage,
			bool userSave = false, bool includeDefaultFonts = false, GameProjectFileFormat fileFormat = GameProjectFileFormat.Windows) {
			using (var longOp = new LongOperationFeedback("Saving...")) {
				return await Task.Run(() => SaveProjectTask(projectDirectory, fileName, storage, userSave, includeDefaultFonts, fileFormat)).ConfigureAwait(false);
			}
		}

		private async Task<string> SaveProjectTask(string projectDirectory, string fileName, DrataZo.IO.Storage storage,
			bool userSave = false, bool includeDefaultFonts = false, GameProjectFileFormat fileFormat = GameProjectFileFormat.Windows) {
			if (Game == null)
				return null;

			// Captured first because a successful Windows save overwrites FullProjectPath further
			// down.
			string originalFullDirectory = FullProjectPath;

			// A Macintosh project is a folder with ".gameproj" appended, so "C:\Games\Demo"
			// becomes "C:\Games\Demo.gameproj".
			if (fileFormat == GameProjectFileFormat.Macintosh)
				projectDirectory += ".gameproj";

			BackupManager backup = null;
			var fullProjectDirectory = Path.GetFullPath(projectDirectory);

			bool success = true;
			if (Directory.Exists(fullProjectDirectory))
			{
				// A place the user chose may only be an existing folder when it is the project's own.
				if (userSave && !string.Equals(fullProjectDirectory, originalFullDirectory, StringComparison.OrdinalIgnoreCase)) {
					await UIThread.Execute(() => MessageBox.Show(UtilityMethods.ToLocalizedString("Please select a unique folder in which to save your project"), 
						UtilityMethods.ToLocalizedString("Warning"), MessageBoxButton.OK, MessageBoxImage.Exclamation)).ConfigureAwait(false);
					return null;
				}

				backup = new BackupManager(fullProjectDirectory);
				if (backup.HasFiles)
				{
					var retryResult = MessageBoxResult.No;
					await UIThread.Execute(() => retryResult = MessageBox.Show("A backup already exists.  Would you like to overwrite the backup?",
						UtilityMethods.ToLocalizedString("A backup already exists.  Would you like to overwrite the backup?"), MessageBoxButton.YesNo,
						 MessageBoxImage.Warning)).ConfigureAwait(false);
					// Answering No returns before any file is touched, so the earlier backup and
					// the project are kept.
					if(retryResult == MessageBoxResult.No)
						return null;
				}
				// Clears the earlier backup before collecting files, so answering Yes replaces it.
				backup.DeleteBackupFiles();

				// Only the folder's xml files and the assets from FindExtraAssetFiles take part in
				// the backup, deletion and restore that follow.
				backup.AddFiles(fullProjectDirectory, "*.xml");
				var extraAssets = FindExtraAssetFiles(fullProjectDirectory);
				backup.AddFiles(extraAssets);

				// A failed backup ends the save before anything is deleted.
				if (!backup.MakeBackup())
				{
					Action backupFailedAction = () =>
					{
						MessageBox.Show(UtilityMethods.ToLocalizedString("Error saving game project.  Unable to make project backup." 
							+ "  Make sure there are no project files opened in another program."), UtilityMethods.ToLocalizedString("Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
					};

					await UIThread.Execute(backupFailedAction).ConfigureAwait(false);
					return null;
				}

				// The original files are deleted so the save writes into a folder with no stale
				// files. If deleting fails, the old files are put back and, if that worked, the
				// backup is dropped before giving up.
				if (!backup.DeleteOriginalFiles())
				{
					if (backup.RestoreBackup())
						backup.DeleteBackupFiles();

					Action prepFailedAction = () =>
					{
						MessageBox.Show(UtilityMethods.ToLocalizedString("Unable to prepare project after backup.  " +
							"Make sure there are no project files opened in another program."), UtilityMethods.ToLocalizedString("Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
					};

					await UIThread.Execute(prepFailedAction).ConfigureAwait(false);

					return null;
				}
			}

			// The folder result replaces success, and later steps are joined with &=, so any
			// failed step keeps success false.
			success = CreateFolders(fullProjectDirectory);


			// Default fonts are added only for this save and removed after it, whether it
			// succeeded or not.
			if (includeDefaultFonts)
				SaveUsedDefaultFonts(fullProjectDirectory);

			// When the path given differs from the old full path, or no backup was taken,
			// BaseSaveProject receives the old project path as its second argument. When saving in
			// place over a backed-up folder, it receives the target path for both.
			if (projectDirectory != originalFullDirectory || backup == null)
				success &= BaseSaveProject(projectDirectory, originalFullDirectory, storage);
			else
				success &= BaseSaveProject(projectDirectory, projectDirectory, storage);

			if (success)
			{
				// Directory "C:\Games\Demo" with fileName "Demo" gives
				// "C:\Games\Demo\Demo.gsproj". For Macintosh the name comes from the folder, so
				// "C:\Games\Demo.gameproj" gives "C:\Games\Demo.gameproj\Demo.gsproj".
				var fileLocation = projectDirectory + "\\" + fileName + ".gsproj";
				if (fileFormat == GameProjectFileFormat.Macintosh)
					fileLocation = projectDirectory + "\\" + Path.GetFileNameWithoutExtension(projectDirectory) + ".gsproj";

				FileStream fs = null;
				try
				{
					// An existing .gsproj file is left alone; only a missing one is created empty,
					// and its stream is closed in finally.
					if(!File.Exists(fileLocation))
						fs = File.Create(fileLocation);

					// Only Windows-format saves change the saved flag, the file path and the
					// project paths. A Macintosh save leaves them unchanged.
					if (fileFormat == GameProjectFileFormat.Windows)
					{
						IsSaved = true;
						m_absoulteFilePath = fileLocation;
						ProjectDirectory = fullProjectDirectory;
						FullProjectPath = fullProjectDirectory;
						IsNewProject = false;
					}
				}
				catch (Exception)
				{
					success = false;
				}
				finally
				{
					if (fs != null)
						fs.Close();
				}
			}

			// With a backup, success discards it. Failure tries to put the old files back and
			// tells the user whether that worked.
			if(backup != null)
			{
				if(success)
					backup.DeleteBackupFiles();
				else
				{
					if(backup.RestoreBackup())
					{
						backup.DeleteBackupFiles();

						Action restoreAction = () =>
						{
							MessageBox.Show(UtilityMethods.ToLocalizedString("Error saving game project, restoring old save"), UtilityMethods.ToLocalizedString("Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
						};

						await UIThread.Execute(restoreAction).ConfigureAwait(false);
					}
					else
					{
						Action restoreFailedAction = () =>
						{
							MessageBox.Show(UtilityMethods.ToLocalizedString("Error saving game project but couldn't restore old save.  Please manually restore the backup."), UtilityMethods.ToLocalizedString("Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
						};

						await UIThread.Execute(restoreFailedAction).ConfigureAwait(false);
					}
				}
			}

			if (includeDefaultFonts)
				RemoveDefaultFontAssets();

			// A failed save returns null, like the early exits.
			return success ? fullProjectDirectory : null;
		}

		/// <summary>
		/// Clears the window and MainPage bindings and selections before dropping Game, so no view
		/// keeps pointing at the old project. When reset is true, it then prepares MainPage for a
		/// new game.
		/// </summary>
		public async Task UnloadCurrentProject(bool reset)
		{
			await UIThread.Execute(async () => {
				System.Windows.Application.Current.MainWindow.DataContext = null;
				MainPage.Instance.DataContext = null;
				MainPage.Instance.CurrentScene = null;
				MainPage.Instance.CurrentTable = null;
				MainPage.Instance.CurrentActor = null;
				MainPage.Instance.CurrentPrototype = null;
				MainPage.Instance.SelectedPrototype = null;
				Behavior.ResetCustomBehaviors();
				UndoManager.Clear();

				Game = null;
				if (reset)
					await MainPage.Instance.ResetForNewGame().ConfigureAwait(false);
			});
		}

		/// <summary>
		/// Re-saves to AbsoultePathToProjectFile with XML storage in Windows format.
		/// </summary>
		public async Task<bool> SaveProject(bool userSave)
		{
			return await SaveProject(AbsoultePathToProjectFile, new XMLStorage(), userSave, GameProjectFileFormat.Windows).ConfigureAwait(false);
		}

		/// <summary>
		/// Records the click, then opens the upload window only for a user who is logged in and
		/// online. In every other case it shows the offline message.
		/// </summary>
		public async Task PublishProject()
		{
			Analytics.Event("clickPublish");
			if (User.Instance.IsLoggedIn && User.Instance.IsOnline) {
				var uploadGameWindow = new DrataZo.Xaml.Publishing.UploadNewGameWindow();
				await uploadGameWindow.UploadGame().ConfigureAwait(false);
			} else {
				MessageBox.Show(UtilityMethods.ToLocalizedString("Unable to publish while offline."),
					UtilityMethods.ToLocalizedString("Publish"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
			}
		}
	}
}
