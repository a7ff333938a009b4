using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DrataZo.GameObjects.Behaviors;
using DrataZo.Utility;

namespace DrataZo
{
    /// <summary>
    /// The editor's start. The project manager is created before App.xaml's resources load and
    /// before the main window is built, since both read ProjectManager.Instance.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Scratch folder of the editor: the preview project, the web server's copy of Web and the
        /// engine's temporary files live under it.
        /// </summary>
        public static string TempPath { get; } = Path.Combine(Path.GetTempPath(), "DrataZo");

        /// <summary>
        /// The user's application data folder of the editor; project templates are under its
        /// Templates folder.
        /// </summary>
        public static string AppData { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DrataZo");

        /// <summary>
        /// The editor's settings key under HKEY_CURRENT_USER.
        /// </summary>
        public static string SettingsRegistryPath { get; } = @"Software\DrataZo";

        /// <summary>
        /// The engine folder handed to the preview player (GSPlayer.exe), beside the exe.
        /// </summary>
        public static string LuaEnginePath { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Engine");

        /// <summary>
        /// Serves the copy of the Web folder to the browser previews.
        /// </summary>
        public WebServer Server { get; private set; }

        public App()
        {
            ProjectManager.CreateProjectManager();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            Server = new WebServer();
            Server.Initialize();

            // BehaviorSelectionView reads each built-in behavior's UXInfo from the application
            // resources under its Interface.
            foreach (var info in Behavior.AllBehaviors.Select(b => b.Info).Where(i => !string.IsNullOrEmpty(i.Interface)))
            {
                Resources[info.Interface] = info;
            }

            var mainWindow = new Xaml.MainWindow();
            Keyboard.AddPreviewKeyDownHandler(mainWindow, KeyboardModel.Instance.KeyboardModel_KeyPressed);
            Keyboard.AddPreviewKeyUpHandler(mainWindow, KeyboardModel.Instance.KeyboardModel_KeyReleased);
            MainWindow = mainWindow;
            mainWindow.Show();

            // The preference "check for updates on app start".
            if (RegistryPersister.AutoUpdate)
            {
                new Xaml.Updates.UpdateCheckDialog().Show();
            }
        }

        /// <summary>
        /// The generated new-project folder under the temporary folder goes with the editor.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            ProjectManager.Instance.Shutdown();
            base.OnExit(e);
        }
    }
}
