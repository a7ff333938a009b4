/*
 * Sends the open project to a remote viewer over either a Bonjour or an ADB connection, then shows
 * the frame rate and memory use the viewer reports back. Each LoadGame overload picks a connector
 * and stores it in m_remote: one waits for the chosen Bonjour peer to connect, the other connects
 * to an ADB device on a worker thread. InternalLoadGame then saves a sparse preview, zips it,
 * subscribes HandleViewerMessage to the connector's messages and sends the zip.
 * HandleViewerMessage turns stats lines into fields and raises change events for the bound
 * properties, and ends the preview when the viewer's version is too old. ExitPreview is the shared
 * teardown used by every failure path and by the back button.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.IO;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Behaviors;
using DrataZo.IO;

namespace DrataZo.Xaml
{
    public partial class RemotePreview : Page, IHasProperties, INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// The connector for the running preview, or null when none is running. While it is null,
        /// the reset, play and pause handlers send nothing.
        /// </summary>
        private IRemoteConnector m_remote;
        /// <summary>
        /// Created in InternalLoadGame and disposed in ExitPreview, so stats stop arriving once the
        /// preview ends.
        /// </summary>
        private IDisposable m_remoteSubscription;
        
        private float m_fps;
        /// <summary>
        /// Memory values are held in whole megabytes, already divided down from the byte counts the
        /// viewer sends, so the properties only add the unit.
        /// </summary>
        private uint m_totalMemory;
        private uint m_imageMemory;
        private uint m_soundMemory;
        private uint m_luaMemory;
        private uint m_otherMemory;
        private string m_desiredViewerVersion;

        public string FPS
        {
            get
            {
                return m_fps.ToString();
            }
        }

        public string ImageMemory
        {
            get
            {
                return m_imageMemory + " MB";
            }
        }

        public string SoundMemory
        {
            get
            {
                return m_soundMemory + " MB";
            }
        }

        public string EngineMemory
        {
            get
            {
                return m_luaMemory + " MB";
            }
        }

        public string OtherMemory
        {
            get
            {
                return m_otherMemory + " MB";                
            }
        }

        public string TotalMemory
        {
            get
            {
                return m_totalMemory + " MB";
            }
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local so a subscriber removed between the null check and
            // the call cannot cause a null reference.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;
        protected void OnPropertyChanging(string name)
        {
            var handler = PropertyChanging;
            if (handler != null)
            {
                handler(this, new PropertyChangingEventArgs(name));
            }
        }

        #endregion

        public RemotePreview()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Start node browsing and load the current project in the viewer
        /// </summary>
        /// <param name="scene">The scene to load or null for the start scene</param>
        /// <returns></returns>
        public async Task LoadGame(ePlatformTarget platform, Scene scene = null)
        {
            // Gives up when no project is open, or when there is neither a chosen Bonjour peer nor
            // a live connection.
            if (ProjectManager.Instance.Game == null || (BonjourConnector.Instance.CurrentPeer == null && !BonjourConnector.Instance.Connected))
            {
                // The UI has probably changed, don't load the game and stop pinging IPs
                ExitPreview();
                return;
            }

            // Polls every 100 ms on a pool thread until the peer connects or the peer is cleared,
            // for example by ExitPreview. The loop has no time limit of its own.
            await Task.Run(async () =>
            {
                while (BonjourConnector.Instance.CurrentPeer != null && !BonjourConnector.Instance.Connected)
                {
                    await Task.Delay(100);
                }
            }).ConfigureAwait(false);
            // A null peer here means the wait ended because the peer was dropped, so this counts
            // as a lost connection.
            if (BonjourConnector.Instance.CurrentPeer != null)
            {
                m_remote = BonjourConnector.Instance;
                await InternalLoadGame(platform, scene).ConfigureAwait(false);
            }
            else
            {
                // After ConfigureAwait(false) this may not be the UI thread, so the message box
                // and teardown go through UIThread.Execute.
                await UIThread.Execute(() =>
                {
                    MessageBox.Show("Lost connection", "Remote Preview", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    ExitPreview();
                }).ConfigureAwait(false);
            }
        }

        public async Task LoadGame(string adbDevice, Scene scene = null)
        {
            if (ProjectManager.Instance.Game == null)
            {
                // The UI has probably changed, don't load the game and stop pinging IPs
                ExitPreview();
                return;
            }

            await Task.Run(() =>
            {
                // Cleared first so that a failed connection attempt leaves it null and leads to
                // the lost connection branch below.
                m_remote = null;
                if (AdbConnector.Instance.ConnectToViewer(adbDevice))
                {
                    m_remote = AdbConnector.Instance;
                }
            }).ConfigureAwait(false);

            if (m_remote != null)
            {
                // Previews over ADB always target Android.
                await InternalLoadGame(ePlatformTarget.Android, scene).ConfigureAwait(false);
            }
            else
            {
                await UIThread.Execute(() =>
                {
                    MessageBox.Show("Lost connection", "Remote Preview", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    ExitPreview();
                }).ConfigureAwait(false);
            }
        }

        private async Task InternalLoadGame(ePlatformTarget platform, Scene scene)
        {
            if (m_remote == null)
            {
                ExitPreview();
                return;
            }

            try
            {
                bool success = false;
                // A null path from the save, a failed zip or an exception all end in ExitPreview,
                // through the success flag or the catch.
                string projectPath = await ProjectManager.Instance.SaveSparsePreview(platform).ConfigureAwait(false);
                if (projectPath != null)
                {
                    // Only the extension is replaced, so a path such as a\b.dir becomes a\b.zip
                    // next to the saved project.
                    string zipFile = Path.ChangeExtension(projectPath, ".zip");
                    if (GSEngine.GS_ZipFile(projectPath, zipFile))
                    {
                        // The subscription is made before the send, so any reply the viewer gives
                        // to the project reaches HandleViewerMessage.
                        m_remoteSubscription = m_remote.ViewerMessages.Subscribe(this.HandleViewerMessage);
                        m_remote.SendProjectToViewer(zipFile);
                        success = true;
                    }
                }

                if (!success)
                {
                    ExitPreview();
                }
            }
            catch (Exception)
            {
                ExitPreview();
            }
        }


        // Return to the main panel
        public void ExitPreview()
        {
            // The viewer is told to close the project, and the connector goes back to searching so
            // another device can be picked.
            if (m_remote != null)
            {
                m_remote.SendMessage("bye");
                m_remote.StartSearching();
            }
            // The Bonjour peer is let go, since SceneEditor takes a peer only when none is current.
            if (BonjourConnector.Instance != null)
            {
                BonjourConnector.Instance.CurrentPeer = null;
            }

            // Clearing both fields after disposal makes the button handlers do nothing and lets a
            // later LoadGame start fresh.
            if (m_remoteSubscription != null)
            {
                m_remoteSubscription.Dispose();
            }
            m_remoteSubscription = null;
            m_remote = null;

            // The UI changes run on the UI thread. Forget lets ExitPreview return without waiting
            // for them.
            UIThread.Execute(() =>
            {
                MainPage.Instance.UpdateMainCanvas(MainPage.Instance.SceneEditorView);
                MainPage.Instance.IsBackStageVisible = true;
                MainPage.Instance.ShowLibraryAndAttributes();
                Keyboard.Focus(Application.Current.MainWindow);
            }).Forget();
        }

        // Receive message from viewer
        private void HandleViewerMessage(string message)
        {
            // Messages are space-separated tokens, and the first token is the command.
            string[] tokens = message.Split(' ');

            if (tokens[0] == "loaded" || tokens[0] == "didReset")
            {

            }
            else if (tokens[0] == "stats")
            {
                // Expected form is stats, then a float frame rate, then hex byte counts for total,
                // image, sound and engine memory. Each count is divided by 1048576 using integer
                // division: hex 3200000 is 52428800 bytes, which gives 50 MB. A missing or bad
                // token is swallowed by the catch, and fields set before it keep their new values.
                try
                {
                    // Each field is wrapped in a changing/changed pair so bound controls see the
                    // old and new value.
                    OnPropertyChanging("FPS");
                    m_fps = float.Parse(tokens[1]);
                    OnPropertyChanged("FPS");

                    OnPropertyChanging("TotalMemory");
                    m_totalMemory = uint.Parse(tokens[2], System.Globalization.NumberStyles.HexNumber) / (1024 * 1024);
                    OnPropertyChanged("TotalMemory");

                    OnPropertyChanging("ImageMemory");
                    m_imageMemory = uint.Parse(tokens[3], System.Globalization.NumberStyles.HexNumber) / (1024 * 1024);
                    OnPropertyChanged("ImageMemory");

                    OnPropertyChanging("SoundMemory");
                    m_soundMemory = uint.Parse(tokens[4], System.Globalization.NumberStyles.HexNumber) / (1024 * 1024);
                    OnPropertyChanged("SoundMemory");

                    OnPropertyChanging("EngineMemory");
                    m_luaMemory = uint.Parse(tokens[5], System.Globalization.NumberStyles.HexNumber) / (1024 * 1024);
                    OnPropertyChanged("EngineMemory");

                    OnPropertyChanging("OtherMemory");
                    // Worked out signed, so parts that add up to more than the total give 0.
                    long otherMemory = (long)m_totalMemory - m_imageMemory - m_soundMemory - m_luaMemory;
                    // For example, a total of 50 with image 30, sound 15 and engine 10 gives -5,
                    // which is shown as 0.
                    if (otherMemory < 0)
                    {
                        otherMemory = 0;
                    }
                    m_otherMemory = (uint)otherMemory;
                    OnPropertyChanged("OtherMemory");
                }
                catch (Exception)
                {
                }
            }

            // This runs for every message, stats included, but acts only on a reply of the form
            // version, a value, pgfversion, then major.minor.
            if(tokens.Length >= 4)
            {
                if(tokens[0].Equals("version", StringComparison.InvariantCultureIgnoreCase) && tokens[2].Equals("pgfversion", StringComparison.InvariantCultureIgnoreCase))
                {
                    string[] desired = ProjectManager.Instance.ViewerPgfVersion.Split('.');                    
                    string[] actual = tokens[3].Split('.');
                    // Major numbers are compared first, then minor only when the majors are equal.
                    // So a desired 2.3 against an actual 2.1, or a desired 3.0 against 2.9, counts
                    // as out of date, while 2.3 against 3.0 passes. Any parts after the minor
                    // number are ignored.
                    if(short.Parse(desired[0]) > short.Parse(actual[0]) || (short.Parse(desired[0]) == short.Parse(actual[0]) && short.Parse(desired[1]) > short.Parse(actual[1])))
                    {
                        MessageBox.Show("Your viewer is out of date, please update to the newest version", "Remote Preview", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        ExitPreview();
                    }
                }
            }
        }


        #region Event Handlers

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            ExitPreview();
        }


        private void ScreenshotButton_Click(object sender2, RoutedEventArgs e2)
        {
         
        }

        /// <summary>
        /// Each toolbar command is a single word and is sent only while a connector is set.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_remote != null)
            {
                m_remote.SendMessage("reset");
            }
        }

        /// <summary>
        /// Checking the toggle sends play and unchecking it sends pause, so the viewer follows the
        /// toggle's state.
        /// </summary>
        private void PlayPauseToggle_Checked(object sender, RoutedEventArgs e)
        {
            if (m_remote != null)
            {
                m_remote.SendMessage("play");
            }
        }

        private void PlayPauseToggle_Unchecked(object sender, RoutedEventArgs e)
        {
            if (m_remote != null)
            {
                m_remote.SendMessage("pause");
            }
        }


        #endregion



    }
}
