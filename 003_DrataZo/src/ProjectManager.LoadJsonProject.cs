/*
 * Opens a saved project from disk and makes it the editor's current game. LoadProject checks the
 * project folder, asks about any backup it finds, and adds the path to the recent files. It then
 * deserializes the project file into a temporary game and fills it from the content, Actors and
 * Scenes folders beside that file. Actor and scene files are read on the thread pool. Message
 * boxes and every change to visible editor state go through UIThread.Execute, because each await
 * uses ConfigureAwait(false) and may resume off the UI thread. The temporary game becomes Game
 * only after every folder has been read, and then the UI is enabled.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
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
using DrataZo.Xaml.Controls;

#endregion

namespace DrataZo
{
    public sealed partial class ProjectManager : INotifyPropertyChanged
    {
        public async Task<bool> LoadProject(String FileNamePath)
        {
            // The feedback object is disposed on every way out of the using block, including the
            // early return when the folder is missing.
            using (new LongOperationFeedback(("Opening " + Path.GetFileNameWithoutExtension(FileNamePath)) + "...", false))
            {
                String projectDirectory;
                projectDirectory = Path.GetDirectoryName(FileNamePath);
                // This one storage instance deserializes the project file and also loads each
                // actor and scene file below.
                Storage s = XMLStorage.Instance;
                bool returnValue = false;

                // A missing folder ends the load before anything is read, and the current game
                // stays as it was.
                if (!Directory.Exists(projectDirectory))
                {
                    UIThread.Execute(() => MessageBox.Show(UtilityMethods.ToLocalizedString("File path:") + projectDirectory + UtilityMethods.ToLocalizedString(" does not exist"),
                      UtilityMethods.ToLocalizedString("File Error"),
                      MessageBoxButton.OK,
                      MessageBoxImage.Hand));
                    return false;
                }

                var backup = new BackupManager(projectDirectory);

                // When TryRestoreBackup reports a backup, the user's answer is captured inside the
                // lambda, so the await must finish before Result is checked.
                if (backup.TryRestoreBackup())
                {
                    MessageBoxResult Result = MessageBoxResult.None;
                    await UIThread.Execute(() => Result =
                       MessageBox.Show(UtilityMethods.ToLocalizedString("We've found a backup of your project!  This should only happen if saving your project had a problem last time.  You probably want to restore your project to the last backup.\n\nWould you like to restore the project to the last backup?") + String.Format("\n\nBackup Location: {0}", backup.BackupPath),
                                     UtilityMethods.ToLocalizedString("Restore Backup?"),
                          MessageBoxButton.YesNo)).ConfigureAwait(false);
                    //If the user wants to restore, shutdown the backup manager
                    //otherwise, keep the backup in place until they make a successful save somewhere
                    if (Result == MessageBoxResult.Yes)
                    {
                        backup.DisableBackup();
                    }
                }

                await UIThread.Execute(() => new RecentFileList().InsertFile(FileNamePath)).ConfigureAwait(false);

                var di = new DirectoryInfo(projectDirectory);
                System.Console.WriteLine("Loading game from disk...");
                System.Console.WriteLine("Starting load...");
                GameObjects.Game tempGame;
                System.Console.WriteLine("Deserializing the project JSON...");
                // The whole game is built in tempGame before it is assigned to Game, so the editor
                // never shows a half-loaded project.
                s.DeserializeFile(FileNamePath, out tempGame);
                tempGame.PostDeserialize();

                bool actorError = false;

                this.ContentDirectory = System.IO.Path.Combine(projectDirectory, GameSettingsManager.ContentFolderName);

                if (Directory.Exists(ContentDirectory))
                {

                    // Resources are loaded one at a time in FileSort order and appended to
                    // Assets.Resources. A file for which LoadResource returns null is skipped
                    // without a message.
                    var allFiles = Directory.GetFiles(ContentDirectory);
                    List<FileInfo> fileInfos = allFiles.Select(f => new FileInfo(f)).ToList();
                    fileInfos.Sort(FileSort);
                    foreach (var item in fileInfos)
                    {
                        Resource res = await Resource.LoadResource(item.ToString());
                        if (res != null)
                        {
                            Assets.Resources.Add(res);
                        }
                    }
                }

                // This clears the manager's own PrototypeFolders, while the folders found below
                // are added to tempGame.PrototypeFolders.
                PrototypeFolders.Clear();
                if (Directory.Exists(di.ToString() + "\\Actors"))
                {
                    DirectoryInfo[] di1 = di.GetDirectories("Actors");
                    FileInfo[] actorFiles = di1[0].GetFiles();

                    foreach (FileInfo actorFile in actorFiles)
                    {
                        // An actor whose file name, minus its extension, already names a prototype
                        // in the deserialized game is not loaded a second time.
                        if (!tempGame.PrototypeExists(actorFile.Name.Substring(0, actorFile.Name.Length - actorFile.Extension.Length)))
                        {

                            //To be sure we have the correct filename...
                            if (actorFile.Name.EndsWith("gsactr"))
                            {
                                // The file is read on the thread pool. A null result sets
                                // actorError and skips the file, and the user is told once after
                                // every folder has been read.
                                GameObjects.Actor actor = await Task.Run(() =>
                                {
                                    GameObjects.Actor loadedActor = null;
                                    s.LoadFile(di.ToString() + "\\" + actorFile.Name.Substring(0, actorFile.Name.Length - actorFile.Extension.Length), ref loadedActor);
                                    // If LoadFile leaves the actor null, it is returned as null
                                    // and skipped below.
                                    if (loadedActor != null)
                                        loadedActor.PostDeserialize();
                                    return loadedActor;
                                }).ConfigureAwait(false);
                                if (actor == null)
                                {
                                    actorError = true;
                                    continue;
                                }
                                tempGame.Prototypes.Add(actor);

                                //Setting Directory to Reveal in Project Navigator
                                actor.Value.AssetDirectory = actorFile.Directory.Name;
                                string valuePath = actorFile.Directory.Name;

                                // This walks from the actor's folder name up through its parents.
                                // It adds a PrototypeFolder with the parent path and the path at
                                // each level, and stops once a folder with that path already
                                // exists or GetDirectoryName returns null. That way the navigator
                                // gets each level without duplicates.
                                while (!tempGame.PrototypeFolders.Exists(folder => valuePath.Equals(folder.Path)))
                                {
                                    PrototypeFolder folder = new PrototypeFolder(Path.GetDirectoryName(valuePath) == null ? null : Path.GetDirectoryName(valuePath), valuePath);
                                    tempGame.PrototypeFolders.Add(folder);
                                    valuePath = Path.GetDirectoryName(valuePath);
                                    if (valuePath == null)
                                        break;
                                }
                            }
                        }
                    }

                }
                bool sceneError = false;
                // Scenes are rebuilt only from the Scenes folder. The folder is created when
                // missing, so GetDirectories below finds an entry for di2[0].
                tempGame.Scenes.Clear();

                if (!Directory.Exists(di.ToString() + "\\Scenes"))
                {
                    Directory.CreateDirectory(di.ToString() + "\\Scenes");
                }

                DirectoryInfo[] di2 = di.GetDirectories("Scenes");
                FileInfo[] sceneFiles = di2[0].GetFiles();
                Array.Sort(sceneFiles, FileSort);
                List<Task<Scene>> sceneTasks = new List<Task<Scene>>();
                foreach (FileInfo sceneFile in sceneFiles)
                {
                    // A task is started for every scene file at once, so scenes load in parallel.
                    // Each task changes only its own scene and reads tempGame's prototypes, which
                    // are complete by this point.
                    sceneTasks.Add(Task.Run(() =>
                    {
                        Scene scene = null;
                        s.LoadFile(di.ToString() + "\\" + sceneFile.Name.Substring(0, sceneFile.Name.Length - sceneFile.Extension.Length), ref scene);
                        if (scene != null)
                        {
                            scene.PostDeserialize();
                            List<Actor> tempActors = new List<Actor>();
                            foreach (var layer in scene.Layers)
                            {
                                layer.PostDeserialize();
                                layer.PathParent = scene;
                                tempActors.Clear();
                                // Actors whose prototype cannot be found are gathered first and
                                // removed after this loop, so layer.Actors is not changed while it
                                // is being enumerated. tempActors is cleared for each layer so
                                // removals never cross layers.
                                foreach (var actor in layer.Actors)
                                {
                                    actor.PostDeserialize();
                                    if (tempGame.FindPrototype(actor.Prototype) == null)
                                    {
                                        tempActors.Add(actor);
                                        actorError = true;
                                    }
                                }
                                foreach (Actor actor in tempActors)
                                {
                                    layer.RemoveActor(actor, false);
                                }
                            }
                        }
                        return scene;
                    }));
                }

                // Tasks are awaited in the order they were started, so tempGame.Scenes keeps the
                // FileSort order whatever order loading finished in. A null scene sets sceneError
                // instead of being added.
                foreach (Task<Scene> sceneTask in sceneTasks)
                {
                    Scene scene = await sceneTask.ConfigureAwait(false);
                    if (scene != null)
                    {
                        tempGame.Scenes.Add(scene);
                    }
                    else
                    {
                        sceneError = true;
                    }
                }

                // Each kind of error is reported with one message after all loading, not once per
                // failing file.
                if (actorError)
                {
                    await UIThread.Execute(() =>
                        MessageBox.Show(UtilityMethods.ToLocalizedString("Some actor instances were unable to be loaded. Please check your project files for errors."),
                                        UtilityMethods.ToLocalizedString("Error"),
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Hand)).ConfigureAwait(false);
                    actorError = false;
                }

                if (sceneError)
                {
                    await UIThread.Execute(() =>
                        MessageBox.Show(UtilityMethods.ToLocalizedString("Not all scenes were able to be loaded. Please check your project files for errors."),
                                        UtilityMethods.ToLocalizedString("Error"),
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Hand)).ConfigureAwait(false);
                    sceneError = false;
                }

                // Game, the saved flag and the page's data context are changed together in one
                // UI-thread block. The first scene becomes current, and returnValue is set to true
                // at the end of the block.
                await UIThread.Execute(async () =>
                {
                    Game = tempGame;
                    IsSaved = true;
                    System.Console.WriteLine("Setting data context...");
                    MainPage.Instance.DataContext = Game;
                    // No scene is selected if none loaded, for example when the Scenes folder is empty.
                    MainPage.Instance.CurrentScene = Game.Scenes.Count > 0 ? Game.Scenes[0] : null;
                    IsNewProject = false;
                    await MainPage.Instance.ResetForNewGame();
                    returnValue = true;
                }).ConfigureAwait(false);

                // The UI is enabled and load completion is signalled only after the new game has
                // been published.
                await UIThread.Execute(() =>
                {
                    MainWindow.Instance.EnableUI = true;
                    NotifyLoadComplete();
                }).ConfigureAwait(false);
                return returnValue;
            }
        }

    }
}
