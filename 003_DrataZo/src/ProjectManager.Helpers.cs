using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Behaviors;
using DrataZo.GameObjects.Resources;
using DrataZo.IO;
using DrataZo.Tables;
using DrataZo.UI;
using DrataZo.Undo;
using DrataZo.Utility;
using DrataZo.Xaml;
using DrataZo.Xaml.DialogBoxes;
using Ionic.Zip;

namespace DrataZo
{
    public sealed partial class ProjectManager : INotifyPropertyChanged
    {
        #region Property changes

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        private void NotifyPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        private void NotifyPropertyChanging(string name)
        {
            var handler = PropertyChanging;
            if (handler != null)
            {
                handler(this, new PropertyChangingEventArgs(name));
            }
        }

        /// <summary>
        /// A change of the signed-in user is passed on as a change of CanPublish, the state the
        /// publish commands look at.
        /// </summary>
        private void UserPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged("CanPublish");
        }

        /// <summary>
        /// Called on the UI thread once a project has been made or loaded. The first call marks the
        /// editor ready; a project the launcher handed over before that is opened now.
        /// </summary>
        private void NotifyLoadComplete()
        {
            m_initialized = true;
            if (m_nextProjectToLoad != null)
            {
                string projectFilePath = m_nextProjectToLoad;
                m_nextProjectToLoad = null;
                RequestProjectLoad(projectFilePath);
            }
        }

        #endregion

        #region Sounds

        public delegate void SoundStoppedEventHandler(long soundId);

        /// <summary>
        /// Raised when the engine reports that the sound it played under soundId has ended.
        /// </summary>
        public static event SoundStoppedEventHandler SoundStopped;

        public void NotifySoundStopped(long soundId)
        {
            var handler = SoundStopped;
            if (handler != null)
            {
                handler(soundId);
            }
        }

        public void AddSound(SoundResource sound)
        {
            Sounds.Add(sound);
            NotifyPropertyChanged("Sounds");
        }

        public void AddMusic(MusicResource music)
        {
            Music.Add(music);
            NotifyPropertyChanged("Music");
        }

        public void RemoveSound(SoundResource sound)
        {
            Sounds.Remove(sound);
            NotifyPropertyChanged("Sounds");
        }

        public void RemoveMusic(MusicResource music)
        {
            Music.Remove(music);
            NotifyPropertyChanged("Music");
        }

        #endregion

        #region Opening projects

        /// <summary>
        /// New projects are made in this folder and stay there until they are saved elsewhere.
        /// </summary>
        private static string NewProjectFolder
        {
            get { return Path.Combine(App.TempPath, "NewProjects"); }
        }

        public void OpenURL(string url)
        {
            Process.Start(url);
        }

        /// <summary>
        /// The launcher's hand-off of a project file. Before the first project has been made or
        /// loaded the file waits for NotifyLoadComplete; afterwards it is opened at once, once the
        /// user has had the chance to save unsaved changes.
        /// </summary>
        public void RequestProjectLoad(string projectFilePath)
        {
            if (!m_initialized)
            {
                m_nextProjectToLoad = projectFilePath;
                return;
            }

            if (Game != null && UndoManager.IsDirty && new SaveProjectDialog().ShowDialog() != true)
            {
                return;
            }

            LoadRequestedProject(projectFilePath).Forget();
        }

        private async Task LoadRequestedProject(string projectFilePath)
        {
            try
            {
                await UnloadCurrentProject(false);
                await LoadProject(projectFilePath, XMLStorage.Instance);
                MainWindow.Instance.DataContext = Game;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, UtilityMethods.ToLocalizedString("Could not open ") + Path.GetFileName(projectFilePath));
            }
        }

        /// <summary>
        /// Checks a project file before it is opened: the file and the object.xml beside it must
        /// exist, and the project must not need a newer player framework (PGFVersion) than this
        /// editor supports. An object.xml that cannot be read counts as missing.
        /// </summary>
        public static GameLoadResults IsGameProjectValid(string projectFilePath)
        {
            if (!File.Exists(projectFilePath))
            {
                return GameLoadResults.ProjectFileNotFound;
            }

            string objectFile = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(projectFilePath)), "object.xml");
            if (!File.Exists(objectFile))
            {
                return GameLoadResults.ObjectXmlNotFound;
            }

            try
            {
                using (var reader = XmlReader.Create(objectFile))
                {
                    reader.MoveToContent();
                    Version projectVersion, supportedVersion;
                    if (Version.TryParse(reader.GetAttribute("PGFVersion"), out projectVersion)
                        && Version.TryParse(Properties.Settings.Default.PGFVersion, out supportedVersion)
                        && projectVersion > supportedVersion)
                    {
                        return GameLoadResults.GamePgfVerionNewer;
                    }
                }
            }
            catch (XmlException)
            {
                return GameLoadResults.ObjectXmlNotFound;
            }

            return GameLoadResults.Success;
        }

        #endregion

        #region Viewer support, previews and publishing

        /// <summary>
        /// Runs the installer of the viewer connector, which ships beside the editor, and waits for
        /// it to end.
        /// </summary>
        public async Task InstallViewerSupport()
        {
            string installer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DrataZo Viewer Connector.msi");
            if (!File.Exists(installer))
            {
                MessageBox.Show(UtilityMethods.ToLocalizedString("The viewer support installer could not be found."),
                    UtilityMethods.ToLocalizedString("Install Viewer Support"), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            await Task.Run(() =>
            {
                using (var installProcess = Process.Start("msiexec", "/i \"" + installer + "\""))
                {
                    installProcess.WaitForExit();
                }
            });
            NotifyPropertyChanged("ViewerSupportNotInstalled");
        }

        /// <summary>
        /// Saves the preview copy of the project, then has the engine load it and write its sparse
        /// form (what a player needs) into the engine's temp folder, one folder per target.
        /// Returns that folder.
        /// </summary>
        public async Task<string> SaveSparsePreview(ePlatformTarget platform)
        {
            string previewPath = await SavePreview(XMLStorage.Instance).ConfigureAwait(false);
            var engine = await GetEngine().ConfigureAwait(false);

            return await Task.Run(() =>
            {
                string sparsePath = Path.Combine(engine.TempFolder, platform + ".gameproj");
                UtilityMethods.DeleteDirectory(sparsePath, false);
                engine.LoadProject(previewPath);
                engine.SaveSparseProject(sparsePath);
                engine.UnloadProject();
                return sparsePath;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Saves a copy of the project, the default fonts it uses included, into the temp folder and
        /// zips it. Returns the zip file, or null when the copy could not be saved.
        /// </summary>
        public async Task<string> ZipProjectFiles()
        {
            string publishPath = Path.Combine(App.TempPath, "Publish");
            string zipFile = publishPath + ".zip";

            using (new LongOperationFeedback("Packaging project..."))
            {
                return await Task.Run(() =>
                {
                    UtilityMethods.DeleteDirectory(publishPath, false);
                    UtilityMethods.DeleteFile(zipFile);
                    if (!CreateFolders(publishPath))
                    {
                        return null;
                    }

                    SaveUsedDefaultFonts(publishPath);
                    bool saved = BaseSaveProject(publishPath, FullProjectPath, XMLStorage.Instance);
                    RemoveDefaultFontAssets();
                    if (!saved)
                    {
                        return null;
                    }

                    File.Create(Path.Combine(publishPath, Path.GetFileName(AbsoultePathToProjectFile))).Close();
                    using (var zip = new ZipFile())
                    {
                        zip.AddDirectory(publishPath);
                        zip.Save(zipFile);
                    }
                    return zipFile;
                }).ConfigureAwait(false);
            }
        }

        #endregion

        #region Saving

        /// <summary>
        /// Makes the project folder and its asset, table, scene, behavior and actor folders. False
        /// when one of them could not be made.
        /// </summary>
        private bool CreateFolders(string projectDirectory)
        {
            bool success = UtilityMethods.CreateDirectory(projectDirectory);
            foreach (string folder in new[] { Globals.GSImagesPath, Globals.GSSoundsPath, Globals.GSFontsPath, Globals.GSScreenshotsPath,
                Globals.GSTablesPath, Globals.GSScenesPath, Globals.GSBehaviorsPath, Globals.GSActorsPath })
            {
                success &= UtilityMethods.CreateDirectory(projectDirectory + folder);
            }
            return success;
        }

        /// <summary>
        /// Writes the project into target: object, assets, networkKeys and info, then one file per
        /// table, prototype actor, scene and custom behavior. Actors and scenes are numbered in the
        /// game's order, which loading follows. When source is another folder, its asset and
        /// screenshot files are copied first. A preview save makes the WAV copies of the sounds that
        /// lack one. False when a part could not be written.
        /// </summary>
        private bool BaseSaveProject(string target, string source, Storage storage)
        {
            try
            {
                if (Storage.PublishForPreview)
                {
                    foreach (var sound in Sounds.Where(sound => sound.WavFileRecord == null))
                    {
                        sound.ConvertAudio(AudioFormatType.WAV);
                    }
                }

                if (!String.IsNullOrEmpty(source) && Path.GetFullPath(source) != Path.GetFullPath(target))
                {
                    foreach (string folder in new[] { Globals.GSImagesPath, Globals.GSSoundsPath, Globals.GSFontsPath, Globals.GSScreenshotsPath })
                    {
                        if (Directory.Exists(source + folder))
                        {
                            UtilityMethods.CopyDirectory(source + folder, target + folder);
                        }
                    }
                }

                m_info.GSCVersion = GSCVersion;
                m_info.PGFVersion = Properties.Settings.Default.PGFVersion;

                storage.SaveFile(target + "\\object", Game);
                storage.SaveFile(target + "\\assets", Assets);
                storage.SaveFile(target + "\\networkKeys", NetworkData);
                storage.SaveFile(target + "\\info", m_info);

                bool success = true;
                foreach (var table in Game.Tables)
                {
                    success &= table.SaveTable(target + Globals.GSTablesPath + table.Id + ".xml");
                }
                for (int i = 0; i < Game.Prototypes.Count; i++)
                {
                    storage.SaveFile(target + Globals.GSActorsPath + i.ToString("D4"), Game.Prototypes[i]);
                }
                for (int i = 0; i < Game.Scenes.Count; i++)
                {
                    storage.SaveFile(target + Globals.GSScenesPath + i.ToString("D4"), Game.Scenes[i]);
                }
                foreach (var behavior in Behavior.CustomBehaviors)
                {
                    storage.SaveFile(target + Globals.GSBehaviorsPath + behavior.Id, behavior);
                }
                return success;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidOperationException)
            {
                Trace.WriteLine(string.Format("Could not save the project into '{0}': {1}", target, e.GetBaseException().Message));
                return false;
            }
        }

        /// <summary>
        /// The files of the image, sound and font folders that no asset of the project names any
        /// more (removed assets). A save backs them up and deletes them with the old XML files.
        /// </summary>
        private string[] FindExtraAssetFiles(string projectDirectory)
        {
            var records = new List<FileRecord>();
            foreach (var sound in Sounds)
            {
                records.AddRange(new[] { sound.FileRecord, sound.OggFileRecord, sound.MusicFileRecord, sound.WavFileRecord });
            }
            foreach (var music in Music)
            {
                records.AddRange(new[] { music.FileRecord, music.OggFileRecord, music.MusicFileRecord });
            }
            records.AddRange(Images.Select(image => image.FileRecord));
            records.AddRange(Fonts.Select(font => font.FileRecord));
            var used = new HashSet<string>(records.Where(record => record != null).Select(record => record.Name), StringComparer.OrdinalIgnoreCase);

            var extra = new List<string>();
            foreach (string folder in new[] { Globals.GSImagesPath, Globals.GSSoundsPath, Globals.GSFontsPath })
            {
                if (Directory.Exists(projectDirectory + folder))
                {
                    extra.AddRange(Directory.GetFiles(projectDirectory + folder).Where(file => !used.Contains(Path.GetFileName(file))));
                }
            }
            return extra.ToArray();
        }

        /// <summary>
        /// Gives the game the tables a build for any platform expects: the in-app purchase table,
        /// unless the game has one.
        /// </summary>
        private void InitializePlatformSpecificTables(Game game)
        {
            if (!game.Tables.Any(table => table.TableType == TableType.TTYPE_PURCHASE))
            {
                game.CreatePurchaseTable();
            }
        }

        #endregion

        #region Default fonts

        /// <summary>
        /// The fonts the editor offers to every project: name to font file, read from the Fonts
        /// folder beside the editor. Null until LoadDefaultFonts has run.
        /// </summary>
        private static Dictionary<string, string> ms_defaultFonts;

        /// <summary>
        /// The default fonts SaveUsedDefaultFonts added to the project's fonts for one save.
        /// </summary>
        private readonly List<FontResource> m_defaultFontAssets = new List<FontResource>();

        private void LoadDefaultFonts()
        {
            if (ms_defaultFonts != null)
            {
                return;
            }

            var fonts = new Dictionary<string, string>();
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Fonts");
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder).Where(FilenameIsFontType))
                {
                    fonts[Path.GetFileNameWithoutExtension(file)] = file;
                }
            }
            ms_defaultFonts = fonts;
        }

        /// <summary>
        /// Copies the default fonts the game's behaviors use, and that the project does not hold
        /// itself, into the fonts folder of projectDirectory and adds them to the project's fonts,
        /// off the undo stack, until RemoveDefaultFontAssets.
        /// </summary>
        private void SaveUsedDefaultFonts(string projectDirectory)
        {
            LoadDefaultFonts();
            var fontsUsed = new HashSet<string>();
            Game.GetFontsUsed(ref fontsUsed);

            using (UndoManager.IgnoreChanges())
            {
                foreach (string name in fontsUsed)
                {
                    string file;
                    if (ms_defaultFonts.TryGetValue(name, out file) && !Fonts.Any(font => font.Name == name)
                        && UtilityMethods.CopyFile(file, projectDirectory + Globals.GSFontsPath + Path.GetFileName(file)))
                    {
                        var font = new FontResource { Name = name, FileRecord = new FileRecord { Name = Path.GetFileName(file), Size = file.GetFileSize().ToString() } };
                        Fonts.Add(font);
                        m_defaultFontAssets.Add(font);
                    }
                }
            }
        }

        private void RemoveDefaultFontAssets()
        {
            using (UndoManager.IgnoreChanges())
            {
                foreach (var font in m_defaultFontAssets)
                {
                    Fonts.Remove(font);
                }
            }
            m_defaultFontAssets.Clear();
        }

        #endregion
    }
}
