/*
 * Hosts an external native game player inside a WPF page: it shows the player's image in
 * _gsPlayerImage, starts the player with a saved preview of the project and forwards mouse and
 * keyboard input to it. LoadGame saves that preview, keeps its path in projectPath and starts the
 * player, so RestartPreview depends on an earlier LoadGame. The zoom and resolution combo boxes
 * feed RefreshResolution, which resizes the image and tells the player its new size. ResetSettings
 * stores the default zoom and resolution indexes, and StartPreview applies them by reselecting
 * both combo boxes. The exit path, the crash dialog and Shutdown all stop the player through
 * ResetNativeView.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DrataZo.Utility;
using DrataZo.Xaml;
using DrataZo.Xaml.Controls;
using WPFCustomMessageBox;

namespace DrataZo
{
    using GameObjects;

    /// <summary>
    /// Interaction logic for NativePreview.xaml
    /// </summary>
    public partial class NativePreview : Page
    {
        /// <summary>
        /// Registered under the name IsRunning with a default of false.
        /// </summary>
        public static readonly DependencyProperty IsRunningProperty = DependencyProperty.Register("IsRunning", typeof(bool), typeof(NativePreview), new UIPropertyMetadata(false));

        /// <summary>
        /// Aspect_SelectionChanged casts the aspect combo box's SelectedIndex to this enum, so
        /// index 0 is Letterbox, 1 Overscan and 2 Stretch.
        /// </summary>
        private enum AspectRatio
        {
            Letterbox,
            Overscan,
            Stretch
        }
        
        /// <summary>
        /// The page keeps this player for its whole lifetime. Its ImageSource is bound once in the
        /// constructor, and every start, reset and input event goes through it.
        /// </summary>
        Utility.GSPlayer _gsPlayer = new Utility.GSPlayer();

        private AspectRatio               m_currentAspectRatio;
        private string                    projectPath;

        private DrataZo.GameObjects.Scene m_currentScene;

        /// <summary>
        /// m_currentZoom is a percentage (100 means 1.0x), and the two index fields hold combo box
        /// positions, not values. Width and height are unzoomed pixels that stay 0 until a
        /// resolution is picked.
        /// </summary>
        private int                       m_currentZoom;
        private int                       m_currentZoomIndex;
        private int                       m_currentResolution;
        private int                       m_currentWidth;
        private int                       m_currentHeight;

        public NativePreview()
        {
            this.InitializeComponent();

            // Becomes true only after StartPreview launches the player.
            IsActive = false;

            // Started without being awaited, so the constructor carries on while the player
            // clears.
            ResetSettings().Forget();

            // These commands are static and shared by the whole application. Clearing their
            // gestures stops keys like Backspace or Alt+Left from navigating the page away while
            // they are meant for the game.
            NavigationCommands.BrowseBack.InputGestures.Clear();
            NavigationCommands.BrowseForward.InputGestures.Clear();
            NavigationCommands.BrowseHome.InputGestures.Clear();
            NavigationCommands.BrowseStop.InputGestures.Clear();

            ProjectManager.Instance.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ProjectPropertyChanged);

            _gsPlayerImage.Source = _gsPlayer.ImageSource;
            // When the player crashes, OK ("Restart Preview") restarts with CurrentScene and any
            // other result exits the preview. Both choices run inside UIThread.Execute together
            // with the message box.
            _gsPlayer.ProcessStateChange += (sender, state) =>
            {
                if (state == Utility.GSPlayer.ProcessState.Crashed)
                {
                    Analytics.Event("preview-crashed", new { metric = "PlayerCrash" });
                    UIThread.Execute(async () =>
                    {
                        var result = WPFCustomMessageBox.CustomMessageBox.ShowOKCancel("Oh no, native preview crashed.  Boo!",
                            "That Sucks", "Restart Preview", "Exit Preview");
                        if (result == MessageBoxResult.OK)
                        {
                            await RestartPreview();
                        }
                        else
                        {
                            await ExitPreview();
                        }
                    }).Forget();
                }
            };
        }

        private void SetupObjectForScripting(object sender, RoutedEventArgs e)
        {
             
        }

        public DrataZo.GameObjects.Scene CurrentScene
        {
            get
            {
                DrataZo.GameObjects.Scene scene = null;
                // A scene key that is null, empty or not found in the game falls back to
                // m_currentScene.
                string sceneKey = _gsPlayer.CurrentSceneKey;
                if (!string.IsNullOrEmpty(sceneKey))
                {
                    scene = ProjectManager.Instance.Game.FindScene(sceneKey);
                }
                // Until the player reports the scene it started, the one LoadGame was given stands.
                return scene ?? m_currentScene;
            }
            set
            {
                m_currentScene = value;
            }
        }

        public bool IsActive { get; private set; }
        
        /// <summary>
        /// Reads IsActive and discards whatever is assigned. The IsRunning assignments in
        /// ResetNativeView and StartPreview therefore change nothing; only IsActive tracks state.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return IsActive;
            }
            set
            {
            }
        }

        private void ScreenshotButton_Click(object sender2, RoutedEventArgs e2)
        {
            TakeScreenshot(true);
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // The restart is not awaited, so the toggle is checked and focus moves at once. If the
            // toggle was unchecked, checking it raises Checked and sends a resume event.
            RestartPreview().ConfigureAwait(false);
            PlayPauseToggle.IsChecked = true;
            UpdateFocus();
        }

        private void PlayPauseToggle_Checked(object sender, RoutedEventArgs e)
        {
            // Checked means playing and unchecked means paused.
            _gsPlayer.SendResumeGameEvent();
            UpdateFocus();
        }

        private void PlayPauseToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            _gsPlayer.SendPauseGameEvent();
            UpdateFocus();
        }

        private void ZoomComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An index of -1 comes from StartPreview clearing the selection. SelectedItem is null
            // then, so the handler returns early.
            if (m_zoomComboBox.SelectedIndex < 0) return;

            ComboBoxItem item = (ComboBoxItem)m_zoomComboBox.SelectedItem;
            // The item's Tag holds the percentage. For example, "50" gives m_currentZoom 50, which
            // becomes a 0.5 factor in RefreshResolution.
            m_currentZoom = Convert.ToInt32(item.Tag.ToString());
            m_currentZoomIndex = m_zoomComboBox.SelectedIndex;
            RefreshResolution();
        }
        
        private void Reshape()
        {
            
        }

        private void Aspect_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // Reshape is empty, so a change here only updates m_currentAspectRatio.
            e.Handled = true;
            if (m_aspectComboBox.SelectedIndex < 0) return;
            if(m_currentAspectRatio != ((AspectRatio)m_aspectComboBox.SelectedIndex))
            {
                m_currentAspectRatio = ((AspectRatio)m_aspectComboBox.SelectedIndex);
                Reshape();
            }
        }   
            
        private void ResolutionComboBox_Opened(object sender, EventArgs e)
        {
            // Clearing the selection when the drop-down opens makes picking the same item again
            // raise SelectionChanged, so the custom entry can reopen its dialog.
            if (m_resolutionComboBox.IsDropDownOpen == true)
            {
                m_resolutionComboBox.SelectedIndex = -1;
            }
        }

        private void ResolutionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_resolutionComboBox.SelectedIndex < 0) return;
            // Stored before the lookup, so the index changes even when the width and height below
            // do not.
            m_currentResolution = m_resolutionComboBox.SelectedIndex;
            ComboBoxItem item = (ComboBoxItem)m_resolutionComboBox.SelectedItem;
            int resolution = int.Parse((string)item.Tag);
            // A non-negative Tag is a GSDeviceResolution looked up in ResolutionTable, where Key
            // is the width and Value the height. A negative Tag opens the custom-resolution
            // dialog. A failed lookup or a non-positive size leaves the current size and display
            // unchanged.
            if (resolution >= 0)
            {
                KeyValuePair<int, int> v;
                if (ProjectManager.Instance.ResolutionTable.TryGetValue((Globals.GSDeviceResolution)resolution, out v) && v.Key > 0 && v.Value > 0)
                {
                    m_currentWidth = v.Key;
                    m_currentHeight = v.Value;
                    RefreshResolution();
                }
            }
            else
            {
                CustomDeviceResolutionsDialog cd = new CustomDeviceResolutionsDialog();
                // A cancelled dialog, no selection or an item that fails the cast leaves the size
                // unchanged. The empty catch swallows the cast error.
                if ((cd.ShowDialog()).GetValueOrDefault(false))
                {
                    int index = cd.Resolutions.SelectedIndex;
                    if (index >= 0 &&  cd.Resolutions.SelectedItem != null)
                    {
                        try
                        {

                            CustomResolution v = (CustomResolution)cd.Resolutions.SelectedItem;
                            if (v.Width > 0 && v.Height > 0)
                            {
                                m_currentWidth = v.Width;
                                m_currentHeight = v.Height;
                                RefreshResolution();
                            }
                        }
                        catch { }
                    }

                }
            }

            
        }

        private async Task RestartPreview()
        {
            // Stops and clears the player, then relaunches it from the projectPath saved by the
            // last LoadGame.
            await ResetNativeView().ConfigureAwait(false);
            // The scene comes from the player's current scene key, or is the one LoadGame was
            // given when the player reports no key.
            await StartPreview(CurrentScene).ConfigureAwait(false);
        }

        private async Task ExitPreview()
        {
            // Switches the main window back to the scene editor before stopping the player. The
            // settings reset clears the player, then ResetNativeView sends a reset and clears it
            // again.
            DrataZo.Xaml.MainPage.Instance.UpdateMainCanvas(DrataZo.Xaml.MainPage.Instance.SceneEditorView);
            DrataZo.Xaml.MainPage.Instance.IsBackStageVisible = true;
            DrataZo.Xaml.MainPage.Instance.ShowLibraryAndAttributes();

            Keyboard.Focus(Application.Current.MainWindow);
            await ResetSettings();
            await ResetNativeView().ConfigureAwait(false);
        }

        private async void BackButton_Click(object sender, RoutedEventArgs e)
        {
            await ExitPreview().ConfigureAwait(false);
        }

        private async void ProjectPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Only a change of the project's Game reloads the defaults. Other property names
                // are ignored.
                case "Game":
                    await ResetSettings();
                    break;
                default:
                    break;
            }
        }

        public async Task Shutdown()
        {
            await ResetNativeView().ConfigureAwait(false);
        }

        public async Task ResetSettings()
        {
            await _gsPlayer.Clear();
            // Zoom index 4 and 100 percent are set together. They only take effect when
            // StartPreview next reselects the zoom combo box.
            m_currentZoomIndex = 4;
            m_currentZoom = 100;
            if (ProjectManager.Instance.Game != null)
            {
                // Selects the resolution item whose Tag equals the game's resolution. If no item
                // matches, m_currentResolution keeps its previous value. Width and height are not
                // touched here.
                for (var x = 0; x < m_resolutionComboBox.Items.Count; x++)
                {
                    var v = m_resolutionComboBox.Items[x] as ComboBoxItem;
                    if (int.Parse((string)v.Tag) == ProjectManager.Instance.Game.Resolution)
                    {
                        m_currentResolution = x;
                        break;
                    }
                }
            }
            else
            {
                m_currentResolution = 0;
            }
        }

        void RefreshResolution()
        {
            float zoom = 1.0f;
            // A zoom of 0 is treated as 1.0.
            if (m_currentZoom != 0)
            {
                zoom = m_currentZoom / 100.0f;
            }
			
			if (m_currentWidth > 0 && m_currentHeight > 0)
			{
				// Example: 1280x720 at 50 percent gives a 640x360 image and sends (0.5, 640, 360).
				// Fractions are truncated only in what is sent, so 75 percent of 1366 sizes the
				// image to 1024.5 but sends 1024.
				var width = m_currentWidth * zoom;
				var height = m_currentHeight * zoom;
				if (_gsPlayerImage != null)
				{
					this._gsPlayerImage.Width = width;
					this._gsPlayerImage.Height = height;
				}
				_gsPlayer.SendResolutionChange(zoom, (int)width, (int)height);
				UpdateFocus();
			}
        }

        public void TakeScreenshot(bool promptUser = true)
        {
            var source = _gsPlayer.TakeScreenshot();
            if (source != null)
            {
                // The captured frame is mirrored top to bottom by the -1 Y scale before it is
                // saved.
                var bitmap = new System.Windows.Media.Imaging.TransformedBitmap(source, new System.Windows.Media.ScaleTransform(1.0, -1.0,0.5, 0.5));
                var saveScreenshotDialog = new ScreenshotManager(bitmap, this.CurrentScene);
                // With a prompt, the save dialog is shown. Without one, the image is stored
                // directly as the scene's screenshot. If the player returns no frame, nothing is
                // saved, but focus is still restored.
                if (promptUser)
                {
                    saveScreenshotDialog.ShowDialog();
                }
                else
                {
                    saveScreenshotDialog.SetSceneScreenshot();
                }
            }
            UpdateFocus();
        }

        void UpdateFocus()
        {
            if (_gsPlayerImage != null)
            {
                _gsPlayerImage.Focus();
            }
        }

        public async Task ResetNativeView()
        {
            // Runs on the UI thread because it sets PlayPauseToggle. Leaves the toggle checked, so
            // the next start shows "playing".
            await UIThread.Execute(async () =>
            {
                _gsPlayer.SendResetGameEvent(true);
                await _gsPlayer.Clear();
                PlayPauseToggle.IsChecked = true;
                IsRunning = false;
                IsActive = false;
            }).ConfigureAwait(false);
        }

        async Task StartPreview(GameObjects.Scene initialScene)
        {
            try
            {
                // If the launch throws, the method returns and IsActive stays false.
                await _gsPlayer.StartApp(projectPath, initialScene).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Do not set IsActive or IsRunning if we failed to launch.
                return;
            }

            IsActive = true;
            IsRunning = true;
            await UIThread.Execute(() =>
            {
                // Setting both indexes to -1 first makes the reselect raise SelectionChanged even
                // when the index is unchanged. That re-sends zoom and resolution to the new
                // player. If the stored resolution item has a negative Tag, its custom dialog
                // opens again.
                this.m_zoomComboBox.SelectedIndex = -1;
                this.m_resolutionComboBox.SelectedIndex = -1;
                this.m_zoomComboBox.SelectedIndex = m_currentZoomIndex;
                this.m_resolutionComboBox.SelectedIndex = m_currentResolution;
                UpdateFocus();
            }).ConfigureAwait(false);
        }

        public async Task LoadGame(GameObjects.Scene scene)
        {
            // Stored as the fallback for CurrentScene until the player reports its own scene key.
            CurrentScene = scene;
            // Cleared first, so a failed save leaves projectPath null and returns without starting
            // the player.
            projectPath = null;
            try
            {
                projectPath = await ProjectManager.Instance.SaveSparsePreview(ePlatformTarget.Windows).ConfigureAwait(false);
            }
            catch (Exception)
            {
                return;
            }
            await StartPreview(scene).ConfigureAwait(false);
        }
        
        private void _gsPlayerImage_MouseMove(object sender, MouseEventArgs e)
        {
            // Positions are relative to the image in WPF units, so they scale with zoom. Marking
            // the event handled stops it bubbling to the page.
            var pos = e.GetPosition(_gsPlayerImage);
            _gsPlayer.SendMouseMove((float)pos.X, (float)pos.Y);
            e.Handled = true;
        }

        private void _gsPlayerImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var pos = e.GetPosition(_gsPlayerImage);
            _gsPlayer.SendMousePress((float)pos.X, (float)pos.Y);
            e.Handled = true;
        }

        private void _gsPlayerImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var pos = e.GetPosition(_gsPlayerImage);
            _gsPlayer.SendMouseRelease((float)pos.X, (float)pos.Y);
            e.Handled = true;
        }

        private void _gsPlayerImage_KeyDown(object sender, KeyEventArgs e)
        {
            // Auto-repeat key-downs are dropped, so the player gets one down per press. Key-ups
            // are always sent.
            if (!e.IsRepeat)
            {
                _gsPlayer.SendKeyDown(KeyInterop.VirtualKeyFromKey(e.Key));
            }
            e.Handled = true;
        }

        private void _gsPlayerImage_KeyUp(object sender, KeyEventArgs e)
        {
            _gsPlayer.SendKeyUp(KeyInterop.VirtualKeyFromKey(e.Key));
            e.Handled = true;
        }

        private void _gsPlayerImage_LostFocus(object sender, RoutedEventArgs e)
        {
            // Tells the player the image lost focus, for example after a dialog takes it.
            _gsPlayer.SendLostFocus();
            e.Handled = true;
        }
}
}
