/*
 * Backs the application's main menu: opening, creating, closing and configuring projects, help and
 * account links, and a subscription badge that follows the signed-in user. The constructor prunes
 * the recent-file list and fills the template submenu from a shared documents folder. Opening a
 * file runs through OpenProject, which validates the project and records it in the recent list,
 * and then FileOpenCore, which loads it on a background task. Open, New and Close each check
 * ProjectManager.Instance.Game and UndoManager.IsDirty and offer a save dialog before discarding
 * the current project. Exit is not handled here; it is raised as a bubbling routed event for an
 * ancestor to handle.
 */
namespace DrataZo.Xaml.Controls
{
    using DrataZo.Xaml.DialogBoxes;
    using DrataZo.GameObjects;
    using DrataZo.IO;
    using DrataZo.Utility;
    using DrataZo.Xaml.Dashboard;
    using DrataZo.Xaml.Publishing;
    using Microsoft.Win32;
    using System;
    using System.IO;
    using System.Security.Policy;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using DrataZo.Xaml.Menus;
    using System.Threading.Tasks;
    using DrataZo.Undo;
    using IOPath = System.IO.Path;

    public partial class MainToolBar : UserControl
    {
        /// <summary>
        /// Shared analytics context that tags most menu events as coming from the main menu; some
        /// events pass no context or build their own object instead.
        /// </summary>
        static dynamic _analyticsContext = new { menu = "mainMenu" };

        public delegate void OnClickExitEventHandler(object sender, RoutedEventArgs e);

        /// <summary>
        /// Hooks listeners straight into the routed-event system, so handlers attached here, or on
        /// any ancestor, receive the event that RaiseOnClickExitEvent raises.
        /// </summary>
        public event RoutedEventHandler OnClickExit
        {
            add { this.AddHandler(OnClickExitEvent, value); }
            remove { this.RemoveHandler(OnClickExitEvent, value); }
        }

        /// <summary>
        /// Bubble routing lets the window that contains this toolbar catch the exit request without
        /// holding a reference to the toolbar.
        /// </summary>
        public static readonly RoutedEvent OnClickExitEvent = EventManager.RegisterRoutedEvent(
            "OnClickExit", RoutingStrategy.Bubble,
            typeof(OnClickExitEventHandler), typeof(CloseAppDialog));

        public MainToolBar()
        {
            InitializeComponent();
            // The subscription badge starts updating only on a LicenseType change; nothing here
            // sets it from the current value at construction time.
            User.Instance.PropertyChanged += UserDataChanged;
         
            // Picking a recent entry goes straight to FileOpenCore, skipping OpenProject's
            // validation and its reinsertion into the recent list.
            m_recentFileList.MenuClick += (s, e) => FileOpenCore(e.Filepath);

            // remove non-existent files from history
            var recentFiles = m_recentFileList.RecentFiles;
            // Entries whose file no longer exists on disk are dropped, so the Recent menu only
            // offers paths that can be found at startup.
            foreach (var file in recentFiles)
            {
                if (!File.Exists(file))
                {
                    m_recentFileList.RemoveFile(file);
                }
            }

            // find template projects

            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            // Templates sit one folder per project under this common-documents folder; each
            // subfolder becomes a menu item.
            path = path + "\\DrataZo Templates";                        

            if (Directory.Exists(path))
            {
                foreach (var dir in Directory.GetDirectories(path))
                {
                    // The folder named "Blank" is left out of the list. Each other folder adds at
                    // most one item, taken from the first .gsproj that GetFiles returns, and a
                    // folder with no .gsproj adds none.
                    if (IOPath.GetFileNameWithoutExtension(dir) != "Blank")
                    {
                        var files = Directory.GetFiles(dir, "*.gsproj");
                        if (files.Length > 0)
                        {
                            try
                            {
                                var file = files[0];
                                var item = new MenuItem();
                                // The header shows the folder name, and Tag holds the full .gsproj
                                // path that SampleProject_Click reads back.
                                item.Header = IOPath.GetFileNameWithoutExtension(dir);
                                item.Tag = file;
                                item.Click += SampleProject_Click;
                                Sample_Projects.Items.Add(item);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            else
            {
                // With no template folder at all, the whole Sample Projects submenu is greyed out
                // rather than left empty.
                Sample_Projects.IsEnabled = false;
            }
        }

        /// <summary>
        /// Gives other code access to the same recent-file list that the menu shows.
        /// </summary>
        public RecentFileList RecentFileList { get { return m_recentFileList; } }


        /// <summary>
        /// Replaces the current project with the one at projectName. Unsaved changes prompt a save
        /// dialog first, and a false result cancels the open before anything is unloaded. The
        /// unload and load then run on a thread-pool task, so the method returns at once and the
        /// menu stays responsive.
        /// </summary>
        private void FileOpenCore(string projectName)
        {
            if ( ProjectManager.Instance.Game != null && UndoManager.IsDirty)
            {
                var dialog = new SaveProjectDialog();
                var result = dialog.ShowDialog();
                // ShowDialog returns a nullable bool; only a true result lets the open go ahead.
                if (!result.Value)
                {                    
                    return;
                }
            }

            Analytics.Event("openUserProject", _analyticsContext);

            // let it run in the background
            var _ = Task.Run(async () =>
            {
                // The error is captured here and reported after the try block, so any failure in
                // unloading, loading or binding ends in one message box.
                Exception loadError = null;
                try
                {
                    await ProjectManager.Instance.UnloadCurrentProject(false).ConfigureAwait(false);
                    // Loading starts only after the unload has finished, so the previous project
                    // is gone before the new one is read through XML storage.
                    await ProjectManager.Instance.LoadProject(projectName, XMLStorage.Instance).ConfigureAwait(false);

                    // MainWindow is a WPF object owned by the UI thread, so the new Game is bound
                    // through UIThread.Execute and not from this pool thread.
                    await UIThread.Execute(() => { MainWindow.Instance.DataContext = ProjectManager.Instance.Game; }).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    loadError = ex;
                }

                if (loadError != null)
                {
                    await UIThread.Execute(() => { System.Windows.MessageBox.Show(loadError.Message, UtilityMethods.ToLocalizedString("Could not open ") + IOPath.GetFileName(projectName)); }).ConfigureAwait(false);
                }
            });
        }

        private void OnSubmenuOpened(object sender, RoutedEventArgs e)
        { }

        /// <summary>
        /// Opens a template project from the path that the constructor stored in the menu item's
        /// Tag, logging the template's folder path as the analytics detail.
        /// </summary>
        private void SampleProject_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            string file = (string)item.Tag;

            Analytics.Event("openTemplate", new { file = IOPath.GetDirectoryName(file) });
            OpenProject(file);
        }

        /// <summary>
        /// Empties the recent list by removing its entries one at a time.
        /// </summary>
        private void ClearHistory_Click(object sender, RoutedEventArgs e)
        {
            var recentFiles = m_recentFileList.RecentFiles;
            foreach (var file in recentFiles)
            {
                m_recentFileList.RemoveFile(file);
            }
        }

        private void TextBox_TextInput(object sender, TextCompositionEventArgs e) { }

        /// <summary>
        /// The preferences window is owned by the main window and shown modelessly, so the editor
        /// stays usable while it is open.
        /// </summary>
        private void Preferences_Click(object sender, RoutedEventArgs e)
        {
            PreferencesAppDialog appDialog = new PreferencesAppDialog();
            appDialog.Owner = Application.Current.MainWindow;
            appDialog.Show();
        }

        private void Networking_Click(object sender, RoutedEventArgs e)
        {
            NetworkingSelectionDialog networkingSelectionDialog = new NetworkingSelectionDialog();
            networkingSelectionDialog.Show();
        }

        private void HideDrataZo_Click(object sender, RoutedEventArgs e) { }

        private void OpenProject(string filePath)
        {
            var results = ProjectManager.IsGameProjectValid(filePath);
            string messageboxTitle = UtilityMethods.ToLocalizedString("Could not open ") + IOPath.GetFileName(filePath);
            switch (results)
            {
                case GameLoadResults.Success:
                    {
                        // The path is added to the recent list before the background load runs, so
                        // it stays there even if that load later fails.
                        m_recentFileList.InsertFile(filePath);
                        FileOpenCore(filePath);
                    }
                    break;
                case GameLoadResults.ObjectXmlNotFound:
                    {
                        System.Windows.MessageBox.Show(UtilityMethods.ToLocalizedString("The project is corrupt. Can not find Object.xml."), messageboxTitle);
                    }
                    break;
                case GameLoadResults.ProjectFileNotFound:
                    {
                        System.Windows.MessageBox.Show(UtilityMethods.ToLocalizedString("Project file Not found."), messageboxTitle);
                    }
                    break;
                case GameLoadResults.GamePgfVerionNewer:
                    {
                        // Tells the user the highest project format this build accepts, read from
                        // the PGFVersion setting.
                        System.Windows.MessageBox.Show(UtilityMethods.ToLocalizedString("Unsupported file format. The file is newer than this version of DrataZo supports.\nThis version of DrataZo supports version ") + Properties.Settings.Default.PGFVersion + UtilityMethods.ToLocalizedString(" or earlier game projects "), messageboxTitle);
                    }
                    break;

            }
        }

        /// <summary>
        /// Lets the user pick a .gsproj file and hands it to OpenProject; a cancelled dialog opens
        /// nothing. The analytics event is logged either way.
        /// </summary>
        private void Open_Click(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "DrataZo Project|*.gsproj";

            var result = openFileDialog.ShowDialog();
            if (result.HasValue && result.Value == true)
            {
                string file = openFileDialog.FileName;
                openFileDialog = null;
                OpenProject(file);
            }
            Analytics.Event("openUserProject", _analyticsContext);
        }

        private void OnClickOkEvent(object sender, RoutedEventArgs e) { }

        /// <summary>
        /// Asks to save unsaved work and then shows NewProjectDialog. Only when both return true is
        /// the current project unloaded and a new one created from the chosen title and platform
        /// index.
        /// </summary>
        private async void New_Click(object sender, RoutedEventArgs e)
        {
            var doNew = true;
            if (ProjectManager.Instance.Game != null && UndoManager.IsDirty)  {
                var dialog = new SaveProjectDialog();
                var result = dialog.ShowDialog();
                // Declining the save dialog sets doNew to false, so the new-project dialog is
                // never shown.
                doNew = result.Value;
            }

            if (doNew)
            {
                var dialog = new NewProjectDialog();
                var result = dialog.ShowDialog();
                if (result.HasValue && result.Value == true)
                {
                    // This path passes true to UnloadCurrentProject, while the open and close
                    // paths pass false.
                    await ProjectManager.Instance.UnloadCurrentProject(true);

                    var didCreateProject = await ProjectManager.Instance.CreateNewProject(dialog.Title, dialog.PlatformIndex, XMLStorage.Instance);
                    if (didCreateProject) {
                        // The flag is stored as a short, 1 or 0, and only once creation reports
                        // success, since Game may not exist otherwise.
                        ProjectManager.Instance.Game.ResolutionIndependence = dialog.ResolutionIndependence ? (short)1 : (short)0;
                    }
                }
            }
            Analytics.Event("openNewProject");
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            var pDialog = new PrintDialog();
            if (pDialog.ShowDialog() == true) { }
        }

        #region HelpMenu
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            Analytics.Event("clickHelp", _analyticsContext);
            ProjectManager.Instance.OpenURL(Properties.Settings.Default.GSURLHelp);
        }

        private void Tutorial_Click(object sender, RoutedEventArgs e)
        {
            Analytics.Event("clickLearn");
            ProjectManager.Instance.OpenURL(Properties.Settings.Default.URLCookbook);
        }

        private void ReportBug_Click(object sender, RoutedEventArgs e)
        {
            Analytics.Event("clickFeedback", _analyticsContext);
            ProjectManager.Instance.OpenURL(Properties.Settings.Default.GSURLBugReport);
        }
        #endregion

        private void ShowColors_Click(object sender, RoutedEventArgs e) { }

        /// <summary>
        /// Does no work of its own and only raises the routed exit event, so whatever listens for
        /// OnClickExit decides how the app closes.
        /// </summary>
        private void OnClickExit_(object sender, RoutedEventArgs e)
        {
            RaiseOnClickExitEvent();
        }

        private void ExportClick(object sender, RoutedEventArgs e)
        {
            // Export starts without being awaited, so this handler returns while the export is
            // still running.
            ProjectManager.Instance.Export().Forget();
        }

        private async void Publish_Click(object sender, RoutedEventArgs e)
        {
            await ProjectManager.Instance.PublishProject().ConfigureAwait(false);
        }

        /// <summary>
        /// Closes the project and returns the main frame to MainPage. MainPage is unloaded first so
        /// that the page holds fresh data when it is shown again.
        /// </summary>
        private async void CloseClick(object sender, RoutedEventArgs e)
        {
            var doClose = true;
            if (ProjectManager.Instance.Game != null && UndoManager.IsDirty)  {
                var dialog = new SaveProjectDialog();
                var result = dialog.ShowDialog();
                // A false result from the save dialog keeps the project open.
                doClose = (bool)result;
            }

            if ( doClose ) {
                await ProjectManager.Instance.UnloadCurrentProject(false);

                // we need to get back to the portfolio later, so it has to 
                // received the updated information.
                MainPage.Instance.Unload();

                // After the unload, DataContext is rebound to whatever ProjectManager now holds as
                // Game, so bindings stop pointing at the closed project.
                var window = Window.GetWindow(this) as MainWindow;
                window.DataContext = ProjectManager.Instance.Game;
                window.MainFrame.Content = MainPage.Instance;
            }
        }

        private void MaximizeClick(object sender, RoutedEventArgs e) { }

        private void MinimizeClick(object sender, RoutedEventArgs e) { }

        /// <summary>
        /// The debug window is owned by MainWindow and reused: each click hides it if visible and
        /// shows it otherwise, never creating a new one.
        /// </summary>
        private void Debugger_Click(object sender, RoutedEventArgs e)
        {
            var mw = Application.Current.MainWindow as MainWindow;
            if (mw.DebugWindow.IsVisible)
            {
                mw.DebugWindow.Hide();
            }
            else
            {
                mw.DebugWindow.Show();
            }
        }

        private void OpenDashboard_Click(object sender, RoutedEventArgs e)
        {
            Window moDashboard = new Dashboard();
            moDashboard.Show();
        }

        private void ApkSigner_Click(object sender, RoutedEventArgs e)
        {
            Analytics.Event("clickApkSigner", _analyticsContext);

            //Show the APK Signer with its tools.
            ApkSigner apkSigner = new ApkSigner();
            // Unlike the other tool windows here, the APK signer is modal and blocks the menu
            // until it closes.
            apkSigner.ShowDialog();
        }

        private async void ViewerSupport_Click(object sender, RoutedEventArgs e)
        {
            await ProjectManager.Instance.InstallViewerSupport();
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            var aboutPanel = new AboutPanel();                                             
            aboutPanel.Show();            
        }        

        /// <summary>
        /// Only LicenseType changes are handled, and only the values "trial", "basic" and "pro"
        /// change the badge; any other value leaves the image and label as they were.
        /// </summary>
        private void UserDataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName) {
            case "LicenseType":
                String label;

                switch (User.Instance.LicenseType) {
                case "trial":
                    _subscriptionImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/AccountTrial_Windows.png"));
                    label = UtilityMethods.ToLocalizedString("Free Trial") + " - ";
                    // TrialExpiration is treated as seconds since the Unix epoch, and the
                    // remaining time is measured against the current local clock.
                    var baseDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    var timeRemaining = baseDate.AddSeconds(User.Instance.TrialExpiration) - DateTime.Now;
                    // Days counts whole days only, so 2 days 20 hours left shows "2 days left",
                    // and 10 hours left, or an expiry already passed, gives 0 or less and shows
                    // "less than a day left".
                    var daysRemaining = (int)timeRemaining.Days;
                    if (daysRemaining > 0) {
                        label += daysRemaining + " " + UtilityMethods.ToLocalizedString("days left");
                    } else {
                        label += UtilityMethods.ToLocalizedString("less than a day left");
                    }
                    _subscriptionType.Content = label;
                    break;
                case "basic":
                    _subscriptionImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/AccountBasic_Windows.png"));
                    _subscriptionType.Content = UtilityMethods.ToLocalizedString("Basic Subscriber");
                    break;
                case "pro":
                    _subscriptionImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/AccountPRO_Windows.png"));
                    _subscriptionType.Content = UtilityMethods.ToLocalizedString("Pro Subscriber");
                    break;
                }

                break;
            }
        }

        /// <summary>
        /// Routes clicks from the user menu by each item's Tag string: "upgrade", "portfolio" or
        /// "logout". Any other tag is ignored.
        /// </summary>
        private void UserMenuButton_Click(object sender, RoutedEventArgs e)
        {
            var menuItem = e.Source as MenuItem;
            if (menuItem != null && !string.IsNullOrEmpty(menuItem.Tag.ToString()))
            {
                switch (menuItem.Tag.ToString())
                {
                    case "upgrade":
                        Analytics.Event("clickProUpgrade", _analyticsContext);
                        ProjectManager.Instance.OpenURL(Properties.Settings.Default.URLPricing);
                        break;
                    case "portfolio":
                        // The portfolio link is built from the PublishDomain setting, so it
                        // follows whichever domain games are published to.
                        ProjectManager.Instance.OpenURL("https://" + Properties.Settings.Default.PublishDomain + "/games/");
                        break;
                    case "logout":
                        LoginManager.Logout().Forget();
                        break;
                }
            }
            // Marked handled whether or not a tag matched, so the click does not bubble further up
            // the menu tree.
            e.Handled = true;
        }

        /// <summary>
        /// Raises OnClickExitEvent from this control so that it bubbles up through the visual tree
        /// to ancestor handlers.
        /// </summary>
        private void RaiseOnClickExitEvent()
        {
            RoutedEventArgs newEvtArgs = new RoutedEventArgs(MainToolBar.OnClickExitEvent);
            RaiseEvent(newEvtArgs);
        }

        /// <summary>
        /// Reuses NewProjectDialog as a properties editor, filled in with the current title,
        /// resolution and resolution-independence flag. On OK it writes the new values back to
        /// Game. If the resolution changed, it offers to resize every scene.
        /// </summary>
        private void Project_Properties_Click(object sender, RoutedEventArgs e)
        {
            // ResolutionIndependence is stored as a short; any value other than 0 counts as on.
            bool resIndep = ProjectManager.Instance.Game.ResolutionIndependence == 0 ? false : true;
            NewProjectDialog newProjectDialog = new NewProjectDialog(ProjectManager.Instance.Game.Title, ProjectManager.Instance.Game.Resolution, resIndep, UtilityMethods.ToLocalizedString("Ok"));
            newProjectDialog.DialogTitle = "Project Properties";
            var results = newProjectDialog.ShowDialog();

            if (results.HasValue && results.Value == true)
            {
                // This comparison has to run before Resolution is overwritten below, or it would
                // always see the old and new values as equal.
                bool bResChange = ProjectManager.Instance.Game.Resolution == (short)newProjectDialog.PlatformIndex ? false : true;

                ProjectManager.Instance.Game.Title = newProjectDialog.Title;
                ProjectManager.Instance.Game.Resolution = (short)newProjectDialog.PlatformIndex;
                ProjectManager.Instance.Game.SetDisplaySize((short)newProjectDialog.PlatformIndex);
                short res = newProjectDialog.ResolutionIndependence ? (short)1 : (short)0;
                ProjectManager.Instance.Game.ResolutionIndependence = res;
                ProjectManager.Instance.Game.GetDisplaySize();

                // Scenes are only offered a resize when the resolution actually changed, and only
                // a Yes answer resizes them.
                if (bResChange)
                {
                    var result = System.Windows.Forms.MessageBox.Show(UtilityMethods.ToLocalizedString("Would you like to update all the scenes in your project to the new display size?"), UtilityMethods.ToLocalizedString("Resize Scenes"), System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);

                    if (result == System.Windows.Forms.DialogResult.Yes) 
                    {
                        // Each scene gets the project's new Resolution, so all scenes end up at
                        // the same display size.
                        foreach (var scene in ProjectManager.Instance.Game.Scenes) 
                        {
                            scene.SetResolution(ProjectManager.Instance.Game.Resolution);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes WPF requery every command's CanExecute, so items in the File menu show enabled or
        /// disabled states that match the current project.
        /// </summary>
        private void File_Click(object sender, RoutedEventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
