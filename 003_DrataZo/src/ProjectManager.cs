/*
 * Holds the editor's single project state: the loaded Game, its Assets and NetworkData, a device
 * resolution table and a lazily built engine instance. It raises property-change notifications so
 * bound UI refreshes. CreateProjectManager must run before Instance returns anything but null. The
 * asset methods take a file path and check its extension. They settle name clashes with files
 * already in the project through dialogs, copy or convert the file into the project's images,
 * fonts or audio folder, and add a resource to the matching undoable list. Export asks for a
 * target path and hands it to SaveProject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Resources;
using DrataZo.Undo;
using DrataZo.Utility;
using DrataZo.Xaml;
using System.Globalization;
using Newtonsoft.Json;

namespace DrataZo
{
    public sealed partial class ProjectManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Folder recorded for the last new project; null means there is nothing to remove.
        /// </summary>
        private string _lastNewProjectFolder = null;

        /// <summary>
        /// Deletes the recorded folder with safe set to false, then clears the field, so a second
        /// call, for example from Shutdown, does nothing.
        /// </summary>
        private void CleanupLastNewProject()
        {
            if (_lastNewProjectFolder == null) return;
            UtilityMethods.DeleteDirectory(_lastNewProjectFolder, safe: false);
            _lastNewProjectFolder = null;
        }

        /// <summary>
        /// Engine instance built on first request and reused afterwards; it is only assigned while
        /// _engineLock is held.
        /// </summary>
        private GSEngine.Instance _engine;
        /// <summary>
        /// Initial count of one lets only one caller at a time into GetEngine, so concurrent first
        /// calls cannot build two engines.
        /// </summary>
        private readonly SemaphoreSlim _engineLock = new SemaphoreSlim(1);
        /// <summary>
        /// The first caller builds and caches the engine; callers that were waiting find _engine
        /// set and get the same object back.
        /// </summary>
        private async Task<GSEngine.Instance> GetEngine()
        {
            await _engineLock.WaitAsync();
            try
            {
                if (_engine != null) return _engine;
                // Construction runs on the UI thread through UIThread.Begin, and ViewerPgfVersion
                // is announced as changed there so bindings read it again.
                _engine = await UIThread.Begin(() =>
                {
                    NotifyPropertyChanged("ViewerPgfVersion");
                    return new GSEngine.Instance();
                });
            }
            finally
            {
                // Released in finally so a failing construction does not leave the semaphore taken
                // and block every later caller; the early return above passes through here too.
                _engineLock.Release();
            }
            return _engine;
        }

        public void Shutdown()
        {
            CleanupLastNewProject();
        }

        private string m_previewPath = "";

        /// <summary>
        /// Private, so CreateProjectManager is the way to build one. The preview path stays an
        /// empty string unless the running Application is an App.
        /// </summary>
        private ProjectManager()
        {
            IsNewProject = false;

            App app = System.Windows.Application.Current as App;
            if (app != null)
            {
                m_previewPath = System.IO.Path.Combine(App.TempPath, "Preview.gameproj");
            }

            m_devices = new Devices();

            // Subscribes only if a User instance exists at this point; one created later is not
            // hooked up here.
            if (User.Instance != null)
            {
                User.Instance.PropertyChanged += UserPropertyChanged;
            }
        }

        private static ProjectManager s_instance;
        /// <summary>
        /// Builds the singleton on the first call only; later calls keep the existing object.
        /// Construction runs inside an UndoManager.IgnoreChanges scope.
        /// </summary>
        public static void CreateProjectManager()
        {
            if (s_instance == null)
            {
                using (UndoManager.IgnoreChanges())
                {
                    s_instance = new ProjectManager();
                }
            }
        }
        /// <summary>
        /// Null until CreateProjectManager has run.
        /// </summary>
        public static ProjectManager Instance
        {
            get { return s_instance; }
        }

        public string GSCVersion
        {
            get
            {
                var appVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                return appVersion.Remove(appVersion.LastIndexOf("."));
            }
        }

        public bool IsSaved { get; set; }
        public string ProjectDirectory { get; set; }
        public string FullProjectPath { get; set; }

        // Absoulte path to .gameproj
        private string m_absoulteFilePath = "";
        public string AbsoultePathToProjectFile { get { return m_absoulteFilePath; } }

        #region Resolutions
        /// <summary>
        /// Values are (width, height) pairs: landscape keys have the larger first number, such as
        /// IPadLandscape at 1024 x 768, and the portrait key swaps them. Some different keys share
        /// a size, for example LegacyIPhoneLandscape and DrataZoArcade at 480 x 320, so a size does
        /// not map back to a single key.
        /// </summary>
        private Dictionary<Globals.GSDeviceResolution, KeyValuePair<int, int>> m_resolutionTable = new Dictionary<Globals.GSDeviceResolution, KeyValuePair<int, int>>()
        {
            { Globals.GSDeviceResolution.GSResolutionLegacyIPhoneLandscape, new KeyValuePair<int, int>(480, 320)},
            { Globals.GSDeviceResolution.GSResolutionLegacyIPhonePortrait, new KeyValuePair<int, int>(320, 480)},
            { Globals.GSDeviceResolution.GSResolutionDrataZoWeb, new KeyValuePair<int, int>(720, 480) },
            { Globals.GSDeviceResolution.GSResolutionIPadLandscape, new KeyValuePair<int, int>(1024, 768) },
            { Globals.GSDeviceResolution.GSResolutionIPadPortrait, new KeyValuePair<int, int>(768, 1024) },
            { Globals.GSDeviceResolution.GSResolutionHD, new KeyValuePair<int, int>(1280, 720) },
            { Globals.GSDeviceResolution.GSResolutionMacbook, new KeyValuePair<int, int>(1280, 800) },
            { Globals.GSDeviceResolution.GSResolutionDrataZoArcade, new KeyValuePair<int, int>(480, 320) },
            { Globals.GSDeviceResolution.GSResolutionNookLandscape, new KeyValuePair<int, int>(1024, 600) },
            { Globals.GSDeviceResolution.GSResolutionNookPortrait, new KeyValuePair<int, int>(600, 1024) },
            { Globals.GSDeviceResolution.GSResolutionKindleLandscape, new KeyValuePair<int, int>(1024, 580) },
            { Globals.GSDeviceResolution.GSResolutionKindlePortrait, new KeyValuePair<int, int>(580, 1024) },
            { Globals.GSDeviceResolution.GSResolutionIPhoneLandscape, new KeyValuePair<int, int>(568, 320) },
            { Globals.GSDeviceResolution.GSResolutionIPhonePortrait, new KeyValuePair<int, int>(320, 568) },
            { Globals.GSDeviceResolution.GSResolutionIPhone6Landscape, new KeyValuePair<int, int>(667, 375) },
            { Globals.GSDeviceResolution.GSResolutionIPhone6Portrait, new KeyValuePair<int, int>(375, 667) },
            { Globals.GSDeviceResolution.GSResolutionIPhone6PlusLandscape, new KeyValuePair<int, int>(736, 414) },
            { Globals.GSDeviceResolution.GSResolutionIPhone6PlusPortrait, new KeyValuePair<int, int>(414, 736) }
        };

        /// <summary>
        /// Returns the live dictionary, not a copy, so any change a caller makes alters the table
        /// for everyone.
        /// </summary>
        public Dictionary<Globals.GSDeviceResolution, KeyValuePair<int, int>> ResolutionTable
        {
            get { return m_resolutionTable; }
        }
        #endregion

        private Devices m_devices = null;

        public Devices Devices
        {
            get { return m_devices; }
            private set { m_devices = value; }
        }

        private GameInfo m_info = new GameInfo();

        public GameInfo Info
        {
            get { return m_info; }
        }

        #region Game
        /// <summary>
        /// The Game setter below drives IsProjectLoaded, CanPublish and the main window title.
        /// </summary>
        private Game m_game;
        public Game Game
        {
            get { return m_game; }
            // The previous game is disposed only when a different object is assigned. Assigning
            // the same game again keeps it alive, and assigning null disposes the old one.
            private set
            {
                if (m_game != null && m_game != value)
                {
                    m_game.Dispose();
                }

                m_game = value;

                // IsProjectLoaded and CanPublish are both computed from Game, so they are
                // announced together with it.
                NotifyPropertyChanged("Game");
                NotifyPropertyChanged("IsProjectLoaded");
                NotifyPropertyChanged("CanPublish");

                // The title update is queued on the UI thread without waiting for it. The title is
                // cleared to null when no game is loaded.
                UIThread.Execute(() =>
                {
                    var window = System.Windows.Application.Current.MainWindow as DrataZo.Xaml.MainWindow;
                    if (m_game != null)
                    {
                        window.GSTitle = m_game.Title;
                    }
                    else
                    {
                        window.GSTitle = null;
                    }
                }).Forget();
            }
        }
        #endregion

        #region Assets
        private string m_gsGameId = "";

        private bool m_initialized = false;

        /// <summary>
        /// Sounds and Music read straight through m_assets, so they need Assets to be set; Images
        /// and Fonts instead return null while it is unset.
        /// </summary>
        public UndoableList<SoundResource> Sounds { get { return m_assets.Sounds; } }
        public UndoableList<MusicResource> Music { get { return m_assets.Music; } }
        public UndoableList<ImageResource> Images
        {
            get
            {
                if (m_assets == null) { return null; }
                return m_assets.Images;
            }
        }
        public UndoableList<FontResource> Fonts
        {
            get
            {
                if (m_assets == null) { return null; }
                return m_assets.Fonts;
            }
        }
        private Assets m_assets = null;
        public Assets Assets
        {
            get { return m_assets; }
            // PropertyChanging is raised before the swap and PropertyChanged after it, so
            // listeners are told about both the old and the new value.
            private set { NotifyPropertyChanging("Assets"); m_assets = value; NotifyPropertyChanged("Assets"); }
        }
        private NetworkData m_networkData = null;
        public NetworkData NetworkData
        {
            get { return m_networkData; }
            // Same changing and changed pattern as Assets.
            private set { NotifyPropertyChanging("NetworkData"); m_networkData = value; NotifyPropertyChanged("NetworkData"); }
        }
        #endregion

        /// <summary>
        /// True exactly when a Game is loaded; the Game setter raises this name whenever it
        /// changes.
        /// </summary>
        public bool CanPublish
        {
            get { return IsProjectLoaded; }
        }

        public bool IsProjectLoaded
        {
            get { return Game != null; }
        }

        private bool m_newProject = false;
        public bool IsNewProject
        {
            get { return m_newProject; }
            set { m_newProject = value; NotifyPropertyChanged("IsNewProject"); }
        }

        private string m_desiredViewerVersion;
        private string m_desiredViewerPgfVersion;
        /// <summary>
        /// ViewerVersion asks the native engine once, reads the result as an ANSI string and caches
        /// it. A null pointer gives null, so the next read asks the engine again.
        /// </summary>
        public string ViewerVersion
        {
            get
            {
                if (m_desiredViewerVersion == null)
                {
                    m_desiredViewerVersion = Marshal.PtrToStringAnsi(GSEngine.GS_GetViewerVersion());
                }
                return m_desiredViewerVersion;
            }
        }

        public string ViewerPgfVersion
        {
            get
            {
                // Falls back to "0.0" while no game is loaded.
                if (Game != null)
                {
                    return Game.PGFVersion;
                }
                return "0.0";
            }
        }

        public string DrataZoGameId
        {
            get { return m_gsGameId; }
            set { m_gsGameId = value; }
        }

        private string m_nextProjectToLoad = null;

        public string PreviewPath
        {
            get { return m_previewPath; }
        }

        /// <summary>
        /// True when the key Software\DrataZo\DrataZo Viewer Connector under HKEY_LOCAL_MACHINE is
        /// missing, and also when opening it throws. False is returned only when the key opens. The
        /// key is opened read-only and disposed at once.
        /// </summary>
        public bool ViewerSupportNotInstalled
        {
            get
            {
                try
                {
                    //// check for the viewer support install flag
                    string key = @"DrataZo Viewer Connector";
                    using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"Software\DrataZo\" + key, false))
                    {
                        return rk == null;
                    }
                }
                catch (Exception) { }
                return true;
            }
        }

        public Dictionary<string, string> DefaultFonts
        {
            get { return ms_defaultFonts; }
        }

        #region Support for ProjectLite
        /// <summary>
        /// True when the name ends in a dot plus any extension from either image list. FileIsType
        /// does the match.
        /// </summary>
        public static bool FilenameIsImageType(string filename)
        {
            foreach (string extension in Constants.SupportedImageExtensions.Concat(Constants.DirectlySupportedImageExtensions))
            {
                if (FileIsType(filename, extension))
                    return true;
            }
            return false;
        }

        public static bool FilenameIsAudioType(string filename)
        {
            foreach (string extension in Constants.SupportedAudioExtensions.Concat(Constants.DirectlySupportedAudioExtensions))
            {
                if (FileIsType(filename, extension))
                    return true;
            }
            return false;
        }

        public static bool FilenameIsFontType(string filename)
        {
            foreach (string extension in Constants.SupportedFontExtensions.Concat(Constants.DirectlySupportedFontExtensions))
            {
                if (FileIsType(filename, extension))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive suffix test that includes the dot: with extension "png", "Hero.PNG"
        /// matches, but "heropng" does not.
        /// </summary>
        public 
        static bool FileIsType(string filename, string extension)
        {
            return filename.EndsWith("." + extension, true, null);
        }

        /// <summary>
        /// Checks only the directly supported list, which is narrower than FilenameIsImageType.
        /// </summary>
        public static bool FileIsDirectlySupportedImage(string filename)
        {
            foreach (string extension in Constants.DirectlySupportedImageExtensions)
            {
                if (FileIsType(filename, extension))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the existing image with the same Name if there is one, and the passed resource
        /// is then not added. Otherwise the resource is added and returned. First throws when
        /// nothing matches, and the empty catch turns that into null.
        /// </summary>
        public ImageResource AddAssetImageResource(ImageResource resource)
        {
            ImageResource imageResource = null;
            try { imageResource = m_assets.Images.First((input) => input.Name == resource.Name); }
            catch (Exception) { }

            if (imageResource == null)
            {
                m_assets.Images.Add(resource);
                imageResource = resource;
            }
            return imageResource;
        }

        /// <summary>
        /// The target path is the project images folder plus the base name plus the first directly
        /// supported extension, whatever the source extension was. If the source is the target
        /// itself, the existing resource of that name is reused. If another file sits at the
        /// target, the user is asked whether to replace it. Non-image names return null.
        /// </summary>
        public ImageResource RequestAddImage(string imagePath)
        {
            ImageResource imageResource = null;
            if (FilenameIsImageType(imagePath) == true)
            {
                string imageName = System.IO.Path.GetFileNameWithoutExtension(imagePath);
                string newDir = Instance.FullProjectPath + Globals.GSImagesPath;
                string newImage = newDir + imageName + "." + Constants.DirectlySupportedImageExtensions.ElementAt((0));
                // Plain string equality, so the same file spelled with different case or
                // separators counts as a different file.
                if (newImage == imagePath)
                {
                    try { imageResource = m_assets.Images.First((input) => input.Name == imageName); }
                    catch (Exception) { }
                }
                else if ((newImage != imagePath) && (System.IO.File.Exists(newImage) == true))
                {
                    // Yes deletes the target file and removes the resource of that name, so a
                    // fresh one is built below. No clears imagePath, so nothing is added and null
                    // is returned.
                    MessageBoxResult result = MessageBox.Show(UtilityMethods.ToLocalizedString("An image with that name already exists. Would you like to replace it?"), UtilityMethods.ToLocalizedString("Warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    if (result == MessageBoxResult.Yes)
                    {
                        UtilityMethods.DeleteFile(newImage);
                        try { imageResource = m_assets.Images.First((input) => input.Name == imageName); }
                        catch (Exception) { }
                        if (imageResource != null)
                        {
                            m_assets.Images.Remove(imageResource);
                            imageResource = null;
                        }
                    }
                    else
                    {
                        imagePath = null;
                    }
                }
                if (imagePath != null)
                {
                    if (imageResource == null)
                    {
                        try
                        {
                            // The new resource is added only if its Bitmap loaded. On IOException
                            // an error box is shown and null is returned before Images is
                            // announced.
                            ImageResource imageRes = new ImageResource(imagePath);
                            if (imageRes.Bitmap != null)
                            {
                                imageResource = AddAssetImageResource(imageRes);
                            }
                        }
                        catch (System.IO.IOException e)
                        {
                            string message = string.Format("An error occured adding '{0}'\n{1}", imagePath, e);
                            MessageBox.Show(message, UtilityMethods.ToLocalizedString("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
                            return null;
                        }
                    }
                }
            }
            // Raised on every path that reaches here, including rejected file types and a declined
            // replace.
            NotifyPropertyChanged("Images");
            return imageResource;
        }

        public void RemoveImage(ImageResource image)
        {
            Images.Remove(image);
            NotifyPropertyChanged("Images");
        }

        /// <summary>
        /// Each file is sorted by extension. .ogg, .caf and .wav become sounds, and .m4a, .mp3,
        /// .asf and .wma become music. Any other extension gets a message and is skipped, while the
        /// remaining files are still processed.
        /// </summary>
        public bool RequestAddSound(string[] files)
        {
            bool cancelled = false;
            foreach (var file in files)
            {
                bool shouldAdd = true;
                string[] filePathTokens = file.Split('\\');
                AddSoundMusicDialog.SoundType type = AddSoundMusicDialog.SoundType.UNSET;

                bool wasWav = false;

                if (file.EndsWith(".ogg", true, null))
                {
                    type = AddSoundMusicDialog.SoundType.SOUND;
                }
                else if (file.EndsWith(".caf", true, null))
                {
                    type = AddSoundMusicDialog.SoundType.SOUND;
                }
                else if (file.EndsWith(".wav", true, null))
                {
                    type = AddSoundMusicDialog.SoundType.SOUND;
                    wasWav = true;
                }
                else if (file.EndsWith(".m4a", true, null) || file.EndsWith(".mp3", true, null) || file.EndsWith(".asf", true, null) || file.EndsWith(".wma", true, null))
                {
                    type = AddSoundMusicDialog.SoundType.MUSIC;
                }
                else
                {
                    MessageBox.Show(file + UtilityMethods.ToLocalizedString(": unsupported audio type. Only .m4a, .ogg, and .wav files are supported."), UtilityMethods.ToLocalizedString("Unsupported audio file"), MessageBoxButton.OK);
                    continue;
                }

                // The name is the last backslash segment cut at its first dot, with all whitespace
                // removed: "C:\sfx\Big Boom.v2.wav" becomes "BigBoom".
                string fileName = filePathTokens[filePathTokens.Length - 1];
                string name = fileName.Split('.')[0];

                Regex rgx = new Regex("\\s+");
                name = rgx.Replace(name, "");

                Resource audioResource = FindAudioResource(name, type);
                // While a resource of the same kind already has the name, a dialog offers to
                // rename it. Accepting checks the new name again, and a false or null DialogResult
                // stops the loop and skips the file. Sounds and music are checked separately, so
                // one name can exist once in each.
                while (audioResource != null && shouldAdd != false)
                {
                    var duplicateAudioDialog = new DuplicateResourceDialog();
                    duplicateAudioDialog.ResourceName = name;
                    duplicateAudioDialog.ShowDialog();

                    shouldAdd = duplicateAudioDialog.DialogResult.GetValueOrDefault();
                    name = duplicateAudioDialog.ResourceName;
                    audioResource = FindAudioResource(name, type);
                }

                if (shouldAdd)
                {
                    AudioResource resource;
                    if (type == AddSoundMusicDialog.SoundType.SOUND)
                    {
                        resource = new SoundResource();
                    }
                    else
                    {
                        resource = new MusicResource();
                    }

                    resource.Name = name;

                    if (type == AddSoundMusicDialog.SoundType.SOUND)
                    {
                        // WAV input is converted to OGG at the resource's FullPathOfOgg. An empty
                        // or null error string means success and records the OGG size. Otherwise
                        // the resource is dropped, the error is shown and nothing is added.
                        if (wasWav)
                        {
                            resource.FileRecord = new FileRecord { Name = name + ".ogg" };
                            var fullpathOfOgg = resource.FullPathOfOgg;
                            var err = AudioConverter.ConvertAudio(file, fullpathOfOgg, AudioFormatType.WAV, AudioFormatType.OGG);
                            if (String.IsNullOrEmpty(err))
                            {
                                resource.OggFileRecord = new FileRecord { Name = name + ".ogg", Size = UtilityMethods.GetFileSize(fullpathOfOgg).ToString() };
                            }
                            else
                            {
                                resource = null;
                                MessageBox.Show(
                                    UtilityMethods.ToLocalizedString(err)
                                    , UtilityMethods.ToLocalizedString("Error")
                                    , MessageBoxButton.OK
                                    , MessageBoxImage.Error
                                    );
                            }
                        }
                        else
                        {
                            // Other sound files are copied unchanged to FullPathOfOgg, overwriting
                            // any file there. The copy is skipped when the source already is that
                            // path.
                            resource.FileRecord = new FileRecord { Name = name + ".ogg" };
                            var fullpathOfOgg = resource.FullPathOfOgg;
                            if (file != fullpathOfOgg)
                            {
                                File.Copy(file, fullpathOfOgg, true);
                            }
                            resource.OggFileRecord = new FileRecord { Name = name + ".ogg", Size = UtilityMethods.GetFileSize(fullpathOfOgg).ToString() };
                        }
                        if (resource != null)
                        {
                            Instance.AddSound(resource as SoundResource);
                        }
                    }
                    else
                    {
                        // Music keeps the source file name and extension on disk while Name has no
                        // whitespace: "Theme Song.mp3" gives the file record "Theme Song.mp3" and
                        // the Name "ThemeSong".
                        resource.FileRecord = new FileRecord { Name = fileName };
                        var fullpathOfMusic = resource.FullPathOfMusic;
                        if (file != fullpathOfMusic)
                        {
                            File.Copy(file, fullpathOfMusic, true);
                        }
                        resource.MusicFileRecord = new FileRecord { Name = fileName, Size = UtilityMethods.GetFileSize(fullpathOfMusic).ToString() };
                        Instance.AddMusic(resource as MusicResource);
                    }
                }
            }
            return cancelled;
        }

        /// <summary>
        /// Same reuse-or-add rule as AddAssetImageResource, but this method raises Fonts itself,
        /// and the first match wins if names repeat.
        /// </summary>
        public FontResource AddAssetFontResource(FontResource resource)
        {
            FontResource fontResource = null;

            try { fontResource = m_assets.Fonts.First((input) => input.Name == resource.Name); }
            catch (Exception) { }

            if (fontResource == null)
            {
                m_assets.Fonts.Add(resource);
                fontResource = resource;
            }

            NotifyPropertyChanged("Fonts");
            return fontResource;
        }

        /// <summary>
        /// Same flow as RequestAddImage, except the target keeps the source's own extension, and
        /// the new font is added without a Bitmap-style check.
        /// </summary>
        public FontResource RequestAddFont(string fontPath)
        {
            FontResource fontResource = null;
            if (FilenameIsFontType(fontPath) == true)
            {
                string fontName = Path.GetFileNameWithoutExtension(fontPath);
                string newDir = Instance.FullProjectPath + Globals.GSFontsPath;
                string newFont = newDir + fontName + Path.GetExtension(fontPath);
                if (newFont == fontPath)
                {
                    try { fontResource = m_assets.Fonts.First((input) => input.Name == fontName); }
                    catch (Exception) { }
                }
                else if ((newFont != fontPath) && (File.Exists(newFont) == true))
                {
                    MessageBoxResult result = MessageBox.Show(UtilityMethods.ToLocalizedString("A font with that name already exists. Would you like to replace it?"), UtilityMethods.ToLocalizedString("Warning"), MessageBoxButton.YesNo, MessageBoxImage.Warning);
                    if (result == MessageBoxResult.Yes)
                    {
                        UtilityMethods.DeleteFile(newFont);
                        try { fontResource = m_assets.Fonts.First((input) => input.Name == fontName); }
                        catch (Exception) { }
                        if (fontResource != null)
                        {
                            m_assets.Fonts.Remove(fontResource);
                            fontResource = null;
                        }
                    }
                    else
                    {
                        // A declined replace clears fontPath, so no font is added and null is
                        // returned.
                        fontPath = null;
                    }
                }
                if (fontPath != null)
                {
                    if (fontResource == null)
                    {
                        FontResource fontRes = new FontResource(fontPath);
                        fontResource = AddAssetFontResource(fontRes);
                    }
                }
            }
            NotifyPropertyChanged("Fonts");
            return fontResource;
        }

        public void RemoveFont(FontResource font)
        {
            Fonts.Remove(font);
            NotifyPropertyChanged("Fonts");
        }

        #endregion

        /// <summary>
        /// Exact name match in Sounds or Music; any other type returns null.
        /// </summary>
        public Resource FindAudioResource(string fileName, AddSoundMusicDialog.SoundType type)
        {
            if (type == AddSoundMusicDialog.SoundType.SOUND)
            {
                return Instance.Sounds.FirstOrDefault(x => x.Name == fileName);

            }
            else if (type == AddSoundMusicDialog.SoundType.MUSIC)
            {
                return Instance.Music.FirstOrDefault(x => x.Name == fileName);
            }

            return null;
        }

        /// <summary>
        /// Only 512 x 512 images qualify.
        /// </summary>
        public static bool DimensionsValidForScreenshot(int height, int width)
        {

            return height == 512 && width == 512;
        }

        /// <summary>
        /// Files outside the directly supported list, or not exactly 512 x 512, are ignored without
        /// a message.
        /// </summary>
        public void RequestSetProjectScreenshot(string anyPath)
        {
            if (FileIsDirectlySupportedImage(anyPath) == false)
                return;
            BitmapImage bi = new BitmapImage();
            bi.BeginInit();
            // OnLoad reads the whole image during EndInit and releases the file, and Freeze makes
            // the bitmap read-only.
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.UriSource = new Uri(anyPath);
            bi.EndInit();
            bi.Freeze();
            if (DimensionsValidForScreenshot(bi.PixelHeight, bi.PixelWidth) == true)
            {
                // The screenshot always goes to primary.png in the screenshots folder, and
                // Game.InitImage reloads it after the copy. Nothing is copied or reloaded when the
                // source already is that file.
                string savePath = Instance.FullProjectPath + Globals.GSScreenshotsPath + "primary.png";
                if (savePath != anyPath)
                {
                    File.Copy(anyPath, savePath, true);
                    Game.InitImage();
                }
            }
        }

        /// <summary>
        /// Same size rule using the resource's loaded Bitmap, which must not be null here.
        /// </summary>
        public void RequestSetProjectScreenshot(ImageResource resource)
        {
            if (DimensionsValidForScreenshot(resource.Bitmap.PixelHeight, resource.Bitmap.PixelWidth) == true)
            {
                string savePath = Instance.FullProjectPath + Globals.GSScreenshotsPath + "primary.png";
                if (savePath != resource.FullPath)
                {
                    File.Copy(resource.FullPath, savePath, true);
                    Game.InitImage();
                }
            }
        }

        public UndoableList<FileRecord> Behaviors { get { return m_assets.Behaviors; } }

        /// <summary>
        /// Each of these tag-category methods returns a new set holding only the localized "All".
        /// </summary>
        public HashSet<string> GetAllSceneTagCategories()
        {
            HashSet<string> scCategories = new HashSet<string> { UtilityMethods.ToLocalizedString("All") };

            return scCategories;
        }

        public HashSet<string> GetAllSoundTagCategories()
        {
            HashSet<string> soCategories = new HashSet<string> { UtilityMethods.ToLocalizedString("All") };

            return soCategories;
        }

        public HashSet<string> GetAllSpriteTagCategories()
        {
            HashSet<string> spCategories = new HashSet<string> { UtilityMethods.ToLocalizedString("All") };

            return spCategories;
        }

        public HashSet<string> GetAllFontTagCategories()
        {
            HashSet<string> fontCategories = new HashSet<string> { UtilityMethods.ToLocalizedString("All") };

            return fontCategories;
        }


        /// <summary>
        /// Compares base names with the extension stripped. "b.png" against "a.jpg" gives 1, and
        /// "a.png" against "a.jpg" gives 0. Equality is ordinal, while ordering uses
        /// String.Compare's culture-aware rules.
        /// </summary>
        private static int FileSort(FileInfo af, FileInfo bf)
        {
            string af_name = af.Name.Substring(0, af.Name.Length - af.Extension.Length);
            string bf_name = bf.Name.Substring(0, bf.Name.Length - bf.Extension.Length);
            if (String.Equals(af_name, bf_name))
                return 0;

            if (String.Compare(af_name, bf_name) > 0)
                return 1;

            return -1;
        }

        /// <summary>
        /// Keeps the base name and lowercases the extension with the current culture, so "Hero.PNG"
        /// is saved as "Hero.png". An existing file with that name is left in place instead of
        /// being copied over. Only the file name is returned, not the full path.
        /// </summary>
        public string CopyImageFileToProjectFolder(string file)
        {
            string fileName = Path.GetFileNameWithoutExtension(file);
            CultureInfo ci = CultureInfo.CurrentCulture;
            fileName += (Path.GetExtension(file).ToLower(ci));
            string savedFile = Instance.FullProjectPath + Globals.GSImagesPath + fileName;
            if (!File.Exists(savedFile))
                File.Copy(file, savedFile, true);
            return fileName;
        }

        /// <summary>
        /// Same as the image version, but the copy goes into the fonts folder.
        /// </summary>
        public string CopyFontFileToProjectFolder(string file)
        {
            string fileName = Path.GetFileNameWithoutExtension(file);
            CultureInfo ci = CultureInfo.CurrentCulture;
            fileName += (Path.GetExtension(file).ToLower(ci));
            string savedFile = Instance.FullProjectPath + Globals.GSFontsPath + fileName;
            if (!File.Exists(savedFile))
                File.Copy(file, savedFile, true);
            return fileName;
        }

        /// <summary>
        /// Saves a copy of the project in the Macintosh format (a "name.gameproj" folder) at a place
        /// the user picks; the project itself stays where it is.
        /// </summary>
        public async Task Export()
        {
            // Nothing to export without a loaded game.
            if (Game == null) 
            {
                return;
            }
            string fileName = null;
            // The dialog runs on the UI thread. Cancelling leaves fileName null, so no save
            // happens.
            await UIThread.Execute(() =>
            {
                var dlg = new SaveFileDialog
                {
                    FileName = Game.Title,
                    DefaultExt = ".gameproj",
                    Filter = UtilityMethods.ToLocalizedString("DrataZo Project Files|*.gameproj")
                };
                var result = dlg.ShowDialog();
                if (result == false)
                {
                    return;
                }
                fileName = dlg.FileName;
            });
            if (fileName != null)
            {
                // Saves through the XMLStorage instance in the Macintosh project format to the
                // chosen path.
                await SaveProject(fileName, IO.XMLStorage.Instance, true, GameProjectFileFormat.Macintosh);
            }
        }
    }
}
