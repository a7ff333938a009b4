/*
 * Creates a new project from templates bundled as XML resources and makes it the editor's current
 * game. CreateNewProject does its work on the thread pool with undo tracking suspended. It picks a
 * folder name not yet in use, builds the game, its first scene and its tables, and saves once
 * through SaveProject. It then points the main page and window at the new game on the UI thread.
 * CleanupLastNewProject runs first, and the folder made here is stored in _lastNewProjectFolder.
 */
#region

using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Resources;
using DrataZo.IO;
using DrataZo.UI;
using DrataZo.GameObjects.Behaviors;
using DrataZo.Tables;
using DrataZo.Utility;
using DrataZo.Undo;
using Newtonsoft.Json;
using Directory = System.IO.Directory;
using File = System.IO.File;
using FileMode = System.IO.FileMode;
using FileStream = System.IO.FileStream;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using StreamWriter = System.IO.StreamWriter;
using String = System.String;
using DrataZo.Xaml;

#endregion

namespace DrataZo
{
    public sealed partial class ProjectManager : INotifyPropertyChanged
    {

        /// <summary>
        /// Creates a project folder from the built-in templates, saves it once, and returns true if
        /// the folders were created. The game is saved but left marked as a new project, so saving
        /// it asks for a place. Without a platform the project targets iPhone landscape.
        /// </summary>
        public async Task<bool> CreateNewProject(string projectName, int resolutionIndex = (int)Globals.GSDeviceResolution.GSResolutionIPhoneLandscape, Storage storage = null)
        {
            using (var feedback = new LongOperationFeedback(
                      "Creating new project..."))
            {
                // Task.Run unwraps the async lambda's Task<bool>, so result holds the created flag
                // only after the whole body, including its UI-thread steps, has finished.
                var result = await Task.Run(async () =>
                {
                    CleanupLastNewProject();
                    bool created = false;
                    // Undo history is cleared and changes are ignored for the whole setup, so
                    // building the template game leaves nothing to undo.
                    UndoManager.Clear();
                    using (UndoManager.IgnoreChanges())
                    {
                        KeyGenerator.ClearKeys();


                        // Figure out project directory
                        string projectDirectory = Path.Combine(NewProjectFolder, projectName);
                        // If the folder exists, numeric suffixes are tried from 1 upward. With
                        // MyGame and MyGame-1 both taken, the loop settles on MyGame-2.
                        if (Directory.Exists(projectDirectory))
                        {
                            int i = 1;
                            do
                            {
                                projectDirectory = Path.Combine(NewProjectFolder, string.Format("{0}-{1}", projectName, i));
                                i++;
                            } while (Directory.Exists(projectDirectory));
                        }
                        FullProjectPath = Path.GetFullPath(projectDirectory);
                        // The project file keeps the name without a suffix, so a project in
                        // MyGame-2 still gets MyGame.gsproj.
                        m_absoulteFilePath = Path.Combine(projectDirectory, string.Format("{0}{1}", projectName, ".gsproj"));
                        System.Console.WriteLine(projectDirectory);



                        //we need to delete the preview stuff if it exists.
                        UtilityMethods.DeleteDirectoryContents(m_previewPath);

                        // If CreateFolders returns false, no game is built and created stays
                        // false, but ResetForNewGame below still runs.
                        if (CreateFolders(projectDirectory))
                        {
                            _lastNewProjectFolder = projectDirectory;

                            LoadDefaultFonts();

                            //Default setup for a new project.
                            var tempGame = Serializer.ReadXmlResource<Game>("Data/GamePrototype.xml");

                            Assets = Serializer.ReadXmlResource<Assets>("Data/AssetsPrototype.xml");
                            NetworkData = Serializer.ReadXmlResource<NetworkData>("Data/NetworkKeysPrototype.xml");

                            m_info = Serializer.ReadXmlResource<GameInfo>("Data/InfoPrototype.xml");


                            // tempGame is adjusted on the UI thread before it becomes Game.
                            // resolutionIndex is stored as a short in Resolution and also sets the
                            // display size.
                            await UIThread.Execute(() =>
                            {
                                tempGame.PostDeserialize();
                                tempGame.Title = projectName;
                                tempGame.Resolution = (short) resolutionIndex;
                                tempGame.SetDisplaySize(resolutionIndex);
                                tempGame.Instructions = UtilityMethods.ToLocalizedString(tempGame.Instructions);
                                tempGame.Description = UtilityMethods.ToLocalizedString(tempGame.Description);
                            }).ConfigureAwait(false);
                            var scene = await Scene.CreateNewScene(resolutionIndex, true).ConfigureAwait(false);

                            // Adding the scene, naming it, creating the tables, saving and
                            // updating the UI all happen only when CreateNewScene returned a
                            // scene.
                            if (scene != null)
                            {
                                tempGame.AddScene(scene);
                                scene.Name = UtilityMethods.ToLocalizedString("Initial Scene");
                                tempGame.Tables = new UndoableList<TableWrapper>();
                                InitializePlatformSpecificTables(tempGame);
                                await UIThread.Execute(() => Game = tempGame);
                                // When storage is null, the save falls back to
                                // XMLStorage.Instance.
                                await SaveProject(projectDirectory, projectName, storage ?? XMLStorage.Instance);
                                IsSaved = false;
                                IsNewProject = true;

                                // As LoadProject does: the page shows the game and its first scene;
                                // the window's DataContext enables the UI.
                                await UIThread.Execute(() =>
                                {
                                    MainPage.Instance.DataContext = Game;
                                    MainPage.Instance.CurrentScene = Game.Scenes[0];
                                    MainWindow.Instance.DataContext = Game;
                                    NotifyLoadComplete();
                                }).ConfigureAwait(false);
                            }
                            created = true;
                        }

                        // ResetForNewGame runs whether or not the folders were created, and it
                        // still runs inside the IgnoreChanges scope.
                        await UIThread.Execute(async () => await MainPage.Instance.ResetForNewGame()).ConfigureAwait(false);
                    }

                    return created;

                });
                return result;
            }

        }

    }
}
