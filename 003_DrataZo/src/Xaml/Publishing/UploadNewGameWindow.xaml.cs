namespace DrataZo.Xaml.Publishing
{
	/// <summary>
	/// This window handles package and upload a new GsDocument.
	/// </summary>
	public partial class UploadNewGameWindow
	{
		#region Constructor

		public UploadNewGameWindow()
		{
			InitializeComponent();

			// Show the name of the project that will be published.
			m_projectName = ProjectManager.Instance.Game.Title;
			m_projectNameLabel.Content = "Publish " + m_projectName + "?";
		}

		#endregion

		#region Public Methods

		// This method generates and uploads a zip file to the publish server.
		async void UploadButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Upload.
			await UploadGame().ConfigureAwait(false);
		}

		/// <summary>
		/// Requires the web session token that the announce sends; without one the window closes
		/// before zipping anything, so nothing is sent.
		/// </summary>
		public async System.Threading.Tasks.Task UploadGame()
		{
			if (string.IsNullOrEmpty(User.Instance.WebSessionToken))
			{
				Close();
				return;
			}

			// Zip up project.
			var zipFile = await ProjectManager.Instance.ZipProjectFiles();

			// Verify we have a file to upload and a project name.
			if (string.IsNullOrEmpty(zipFile) || string.IsNullOrEmpty(ProjectManager.Instance.AbsoultePathToProjectFile))
			{
				// We don't have a file to upload, close this window and return.
				await UIThread.Execute(Close);
				return;
			}

			// Update zipfile with project name.
			var projectFileName = System.IO.Path.GetFileNameWithoutExtension(ProjectManager.Instance.AbsoultePathToProjectFile).Replace(" ", "_") + ".zip";

			// The zip is renamed to the project file name with spaces turned into underscores,
			// e.g. "My Game.proj" gives "My_Game.zip"; that name is what the announce step sends
			// as doc[file_name].
			if (System.IO.Path.GetFileName(zipFile) != projectFileName)
			{
				System.Action showDialogAction = null;
				var errorMessage = default(string);

				try
				{
					var fileInfo = new System.IO.FileInfo(zipFile);
					zipFile = System.IO.Path.Combine(fileInfo.DirectoryName, projectFileName);

					// An older zip with the target name would make MoveTo throw, so it is deleted
					// first and the loop waits until the file system no longer reports it.
					if (System.IO.File.Exists(zipFile))
					{
						System.IO.File.Delete(zipFile);

						while (System.IO.File.Exists(zipFile))
						{
							System.Threading.Thread.Yield();
						}
					}

					fileInfo.MoveTo(zipFile);
				}
				catch (System.Exception)
				{
					// Any failure to delete or move ends the publish with a message instead of
					// uploading a file under the wrong name.
					errorMessage = Utility.UtilityMethods.ToLocalizedString("Unable to create upload package");
				}

				if (errorMessage != null)
				{
					if (showDialogAction == null)
						showDialogAction = () => System.Windows.MessageBox.Show(errorMessage, Utility.UtilityMethods.ToLocalizedString("Error"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);

					await UIThread.Execute(showDialogAction).ConfigureAwait(false);

					await UIThread.Execute(Close);

					return;
				}
			}


			// Opens up the upload status window and starts the upload process on the UI thread
			System.Action openUploadWindowAction = () =>
			{
				// Upload must follow Show, since it updates this window's label and progress bar.
				var uploadWindow = new ProjectUploader(zipFile);
				uploadWindow.Show();
				uploadWindow.Upload();
				Close();
			};

			// Runs on the UI thread because the uploader is a window; the earlier awaits use
			// ConfigureAwait(false) and may resume off it.
			await UIThread.Execute(openUploadWindowAction).ConfigureAwait(false);
		}

		#endregion

		#region Member Variables
		private string m_projectName = "[Project Name]";
		#endregion
	}
}
