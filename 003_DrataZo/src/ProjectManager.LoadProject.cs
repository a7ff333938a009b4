/*
 * Loads a project from the path of its project file and builds a new Game on a worker thread, then
 * hands it to the main page on the UI thread. The path's directory becomes the project folder, and
 * each part (game, assets, network data, custom behaviors, info, tables, actor prototypes, scenes)
 * is read from its own file there, or from a built-in prototype when that file is absent. Dialogs
 * and UI changes go through UIThread.Execute. The order matters: the game must exist before
 * tables, actors and scenes can attach to it, and prototypes are loaded before scenes so instances
 * can be checked against them. SavePreview writes the current project into the preview folder with
 * the storage preview flag raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects.Behaviors;
using DrataZo.GameObjects.Resources;
using DrataZo.IO;
using DrataZo.Tables;
using DrataZo.UI;
using DrataZo.Undo;
using DrataZo.Utility;
using DrataZo.Xaml;
using DrataZo.Xaml.Menus;

namespace DrataZo
{
	public sealed partial class ProjectManager : INotifyPropertyChanged
	{
		/// <summary>
		/// Returns true only when the final UI-thread step has assigned the new game; every early
		/// exit returns false. The argument is a file path, and it is turned into its folder
		/// further down.
		/// </summary>
		public async Task<bool> LoadProject(string projectDirectory, IO.Storage s) {
			using (new LongOperationFeedback("Loading project...")) {
				return await Task.Run(async () => {
					bool returnValue = false;

					// The comparison uses the full path as passed in, so reopening the project
					// that was just created keeps its folder and anything else is cleaned up
					// first.
					if (projectDirectory != _lastNewProjectFolder) {
						CleanupLastNewProject();
					}

					// File.Exists, not Directory.Exists, because the argument names the project
					// file.
					if (!File.Exists(projectDirectory)) {
						await UIThread.Execute(() => {
							MessageBox.Show(UtilityMethods.ToLocalizedString("No project folder selected."),
								UtilityMethods.ToLocalizedString("Error"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
						}).ConfigureAwait(false);
						return returnValue;
					}

					bool canReadBackup = true;

					// If the backup file exists, ask the user if they want to restore from that
					var backup = new BackupManager(Path.GetDirectoryName(projectDirectory));
					if (backup.HasFiles) {
						MessageBoxResult result = MessageBoxResult.No;
						await UIThread.Execute(() =>
						{
							result =
								MessageBox.Show(
									UtilityMethods.ToLocalizedString("A backup has been detected. Would you like to restore it?"),
									"Warning", MessageBoxButton.YesNo, MessageBoxImage.Hand);
						}).
							ConfigureAwait(false);

						if (result != MessageBoxResult.Yes) {
							canReadBackup = false;
						}
						else {
							// Backup files are deleted only when RestoreBackup reports success, so
							// a failed restore leaves them for the next attempt.
							using (new LongOperationFeedback("Restoring backup...")) {
								if (backup.RestoreBackup()) {
									backup.DeleteBackupFiles();
								}
							}
						}
					}

					if (canReadBackup) {
						// The previous project's undo history is dropped, and all the assignments
						// below run inside IgnoreChanges.
						UndoManager.Clear();
						using (UndoManager.IgnoreChanges()) {
							Game tempGame = null;

							var FileNamePath = projectDirectory;
							// For example, "C:\Proj\game.gsp" is kept in FileNamePath, and
							// projectDirectory becomes "C:\Proj" for every path built below.
							projectDirectory = Path.GetDirectoryName(projectDirectory);
							// Projects opened from the Templates folder under App.AppData are kept
							// out of the recent file list.
							if (!projectDirectory.Contains(Path.Combine(App.AppData, "Templates"))) {
								TaskExtensions.Forget(UIThread.Execute(() => { new RecentFileList().InsertFile(FileNamePath); }));
								// no need to await this, but let it handle itself on the ui thread
							}

							KeyGenerator.ClearKeys();

							using (new LongOperationFeedback("Cleaning up preview...")) {
								UtilityMethods.DeleteDirectoryContents(m_previewPath);
								UtilityMethods.CreateDirectory(projectDirectory);
							}

							// The project paths are set before CreateFolders and the loads below,
							// and m_absoulteFilePath keeps the original file path.
							ProjectDirectory = projectDirectory;
							FullProjectPath = Path.GetFullPath(projectDirectory);
							m_absoulteFilePath = FileNamePath;
							CreateFolders(projectDirectory);

							using (new LongOperationFeedback("Loading game...")) {
								// The existence test uses the ".xml" name, but LoadFile is given
								// the path without the extension. With no file, the built-in
								// prototype is used, the same fallback used for assets, network
								// data and info.
								if (!File.Exists(projectDirectory + "\\object.xml")) {
									tempGame = Serializer.ReadXmlResource<Game>("Data/GamePrototype.xml");
									tempGame.PostDeserialize();
								}
								else {
									// LoadFile fills tempGame through ref and can leave it null,
									// so PostDeserialize runs only on a game that was actually
									// read.
									s.LoadFile(projectDirectory + "\\object", ref tempGame);
									if (tempGame != null) {
										tempGame.PostDeserialize();
									}
								}
							}

							// Nothing can be built without the game, so the load stops here.
							if (tempGame == null) {
								await UIThread.Execute(() => {
									MessageBox.Show(UtilityMethods.ToLocalizedString("The game file could not be loaded."),
										UtilityMethods.ToLocalizedString("Error"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
								}).ConfigureAwait(false);
								return returnValue;
							}

							using (new LongOperationFeedback("Loading assets...")) {
								if (!File.Exists(projectDirectory + "\\assets.xml")) {
									Assets = Serializer.ReadXmlResource<Assets>("Data/AssetsPrototype.xml");
								}
								else {
									Assets assets = null;
									s.LoadFile(projectDirectory + "\\assets", ref assets);

									// Assets is assigned even when loading returned null, and only
									// a non-null result is validated.
									Assets = assets;

									if (assets != null) {
										// this will remove all missing asset references, which will perform cleanup
										assets.ValidateExistence();
									}

									// Only entries whose Type is "sound" are cast, so the cast to
									// SoundResource relies on that tag. Each entry gets a record
									// of its ogg file's name and size, with the size stored as a
									// string.
									foreach (AudioResource AudioResource in Sounds) {
										if (AudioResource.Type == "sound") {
											(AudioResource as SoundResource).OggFileRecord = new FileRecord()
											{
												Name = Path.GetFileName(AudioResource.FullPathOfOgg),
												Size = AudioResource.FullPathOfOgg.GetFileSize().ToString(),
											};
										}
									}

									// Same as the sound loop, but uses the "music" tag, the
									// MusicResource cast and the music file path.
									foreach (AudioResource AudioResource in Music) {
										if (AudioResource.Type == "music") {
											(AudioResource as MusicResource).MusicFileRecord = new FileRecord()
											{
												Name = Path.GetFileName(AudioResource.FullPathOfMusic),
												Size = AudioResource.FullPathOfMusic.GetFileSize().ToString()
											};
										}
									}
								}
							}

							using (new LongOperationFeedback("Loading network data...")) {
								if (!File.Exists(projectDirectory + "\\networkKeys.xml")) {
									NetworkData = Serializer.ReadXmlResource<NetworkData>("Data/NetworkKeysPrototype.xml");
								}
								else {
									NetworkData networkData = null;
									s.LoadFile(projectDirectory + "\\networkKeys", ref networkData);
									NetworkData = networkData;
								}
							}

							using (new LongOperationFeedback("Loading custom behaviors..."))
								Behavior.LoadCustomBehaviors(projectDirectory + Globals.GSBehaviorsPath);

							using (new LongOperationFeedback("Loading game info...")) {
								if (!File.Exists(projectDirectory + "\\info.xml")) {
									m_info = Serializer.ReadXmlResource<GameInfo>("Data/InfoPrototype.xml");
								}
								else {
									// Info is read straight into m_info through ref.
									s.LoadFile(projectDirectory + "\\info", ref m_info);
								}
							}

							using (new LongOperationFeedback("Loading tables...")) {
								// The tables list starts empty, and each TableAttribute adds one
								// wrapper. An attribute with Id "7" loads projectDirectory +
								// GSTablesPath + "7.xml".
								tempGame.Tables = new UndoableList<TableWrapper>();
								foreach (var a in tempGame.Attributes.ReadOnlyList) {
									if (a is TableAttribute) {
										var ta = a as TableAttribute;
										var tw = new TableWrapper(TableType.TTYPE_DEFAULT, TableSkew.TSKEW_GENERAL);
										tw.LoadTable(projectDirectory + Globals.GSTablesPath + ta.Id + ".xml");
										tempGame.AddTable(tw, ta);
									}
								}

								// Add the default platform-specific tables for this project
								InitializePlatformSpecificTables(tempGame);
							}

							// Load actor prototypes

							DirectoryInfo di;

							using (new LongOperationFeedback("Loading actors...")) {
								// Only the directory part of the combined actors path is searched.
								di = new DirectoryInfo(Path.GetDirectoryName(projectDirectory + Globals.GSActorsPath));
								if (di != null) {
									FileInfo[] actorFiles = di.GetFiles("*.xml");
									if (actorFiles.Length > 0) {
										bool actorError = false;

										// The task list is built in FileSort order and read back
										// in that order below, so prototypes are added in sorted
										// order whatever order the tasks finish in.
										Array.Sort(actorFiles, (f1, f2) => FileSort(f1, f2));

										var loadedInstances =
											new List<Task<Actor>>();
										foreach (FileInfo actorFile in actorFiles) {

											loadedInstances.Add(Task.Run(() =>
											{
												// Backslashes become forward slashes before
												// LoadFile, for example "C:\Proj\a.xml" becomes
												// "C:/Proj/a.xml".
												var actorPath = actorFile.FullName.Replace(@"\", @"/");

												Actor actor = null;
												if (s.LoadFile(actorPath, ref actor)) {
													actor.PostDeserialize();
												}
												return actor;
											}));
										}

										// This blocks the worker thread until every file is read.
										// An exception thrown inside a task surfaces here as an
										// AggregateException.
										Task.WaitAll(loadedInstances.ToArray());

										foreach (var task in loadedInstances) {
											var actor = task.Result;
											if (actor != null) {
												// A loaded actor is added only when its Id matches a
												// prototype reference in the game. Unmatched actors
												// are left out without raising the error flag, and
												// only a null result does that.
												foreach (Reference pRef in tempGame.PrototypeReferences) {
													if (pRef.Id == actor.Id) {
														tempGame.AddPrototype(actor);
														break;
													}
												}
											}
											else {
												actorError = true;
											}
										}

										if (actorError) {
											MessageBox.Show(
												UtilityMethods.ToLocalizedString("Not all actor prototypes were able to be loaded. Please check your project files for errors."),
												UtilityMethods.ToLocalizedString("Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
										}
									}
								}
							}

							using (new LongOperationFeedback("Loading scenes...")) {
								di = new DirectoryInfo(Path.GetDirectoryName(projectDirectory + Globals.GSScenesPath));
								if (di != null) {
									FileInfo[] sceneFiles = di.GetFiles("*.xml");
									if (sceneFiles.Length > 0) {
										var loadedScenes = new List<Task<Scene>>();
										bool actorError = false;
										bool sceneError = false;

										// Sorting keeps the scenes' add order, and so their index
										// in Game.Scenes, in FileSort order.
										Array.Sort(sceneFiles, (f1, f2) => FileSort(f1, f2));

										foreach (FileInfo sceneFile in sceneFiles) {
											loadedScenes.Add(Task.Run(() => {
												// Backslashes become forward slashes, the same
												// separator the actor paths use.
												var scenePath = sceneFile.FullName.Replace(@"\", @"/");

												// Errors have already been dealt with in LoadFile. Everything else should work for normal cases
												Scene scene = null;
												if (s.LoadFile(scenePath, ref scene)) {
													scene.PostDeserialize();
													// Validate actor instances before the scene is added to the Game object
													foreach (var layer in scene.Layers) {
														foreach (var instance in layer.Actors) {
															// This check depends on the actor prototypes having
															// been added above. The scene is still kept, and
															// only the warning flag is raised.
															if (tempGame.FindPrototype(instance.Prototype) == null) {
																actorError = true;
															}
														}
													}
												}
												else {
													// A scene that fails to load stays null and is
													// skipped when the results are collected.
													UtilityMethods.Exception(
														UtilityMethods.ToLocalizedString("Scene Error"),
														UtilityMethods.ToLocalizedString("This is no longer valid."));
												}

												return scene;
											}));
										}

										Task.WaitAll(loadedScenes.ToArray());

										foreach (var task in loadedScenes) {
											var scene = task.Result;
											if (scene != null) {
												tempGame.AddScene(scene);
											}
										}

										if (actorError) {
											await UIThread.Execute(() =>
											{
												MessageBox.Show(
													UtilityMethods.ToLocalizedString(
														"Some actor instances were unable to be loaded. Please check your project files for errors."),
													UtilityMethods.ToLocalizedString("Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
											}).ConfigureAwait(false);
										}
										if (sceneError) {
											await UIThread.Execute(() =>
											{
												MessageBox.Show(
													UtilityMethods.ToLocalizedString("Not all scenes were able to be loaded. Please check your project files for errors."),
													UtilityMethods.ToLocalizedString("Error"), MessageBoxButton.OK, MessageBoxImage.Hand);
											}).ConfigureAwait(false);
										}
									}
								}
							}

							// Game, the data context and the current scene are set on the UI
							// thread. returnValue becomes true only after ResetForNewGame has
							// completed.
							await UIThread.Execute(async () =>
							{
								Game = tempGame;
								IsSaved = true;
								System.Console.WriteLine("Setting data context...");
								MainPage.Instance.DataContext = Game;
								MainPage.Instance.CurrentScene = Game.Scenes[0];
								IsNewProject = false;
								await MainPage.Instance.ResetForNewGame();
								returnValue = true;
							}).ConfigureAwait(false);

							// The UI is enabled and completion is announced only after the new
							// game is in place.
							await UIThread.Execute(() =>
							{
								MainWindow.Instance.EnableUI = true;
								NotifyLoadComplete();
							}).ConfigureAwait(false);
						}
					}

					return returnValue;
				});
			}
		}

		/// <summary>
		/// Returns the preview folder path after writing the project into it.
		/// </summary>
		public async Task<string> SavePreview(DrataZo.IO.Storage s) {
			return await Task.Run(() => {
				using (new LongOperationFeedback("Saving Preview...")) {
					// The preview folder is deleted and its folder structure rebuilt before
					// anything is written.
					UtilityMethods.DeleteDirectory(m_previewPath, false);
					CreateFolders(m_previewPath);
					SaveUsedDefaultFonts(m_previewPath);
					// The static preview flag is raised only for the BaseSaveProject call and
					// lowered right after it.
					IO.Storage.PublishForPreview = true;
					BaseSaveProject(m_previewPath, FullProjectPath, s);
					IO.Storage.PublishForPreview = false;

					// This removes what SaveUsedDefaultFonts added for the preview save.
					RemoveDefaultFontAssets();
				}

				return m_previewPath;
			});
		}
	}
}
