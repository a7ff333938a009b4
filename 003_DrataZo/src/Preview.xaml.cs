using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrataZo.Utility;
using DrataZo.Xaml;

namespace DrataZo
{
    using GameObjects;

    /// <summary>
    /// The web preview inside the editor: the HTML5 player, served by the App's web server, in a
    /// browser whose scripting object (HtmlInteropClass) reports the scene shown and plays the
    /// game's sounds, which a preview save writes as WAV files.
    /// </summary>
    public partial class Preview : Page
    {
        private readonly Dictionary<string, MediaElement> m_sounds = new Dictionary<string, MediaElement>();
        private int m_lastSoundId;
        private string m_projectPath;

        public Preview()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The scene the player shows: the one LoadGame was given, then each one the page reports.
        /// </summary>
        public Scene CurrentScene { get; set; }

        private void SetupObjectForScripting(object sender, RoutedEventArgs e)
        {
            m_browser.ObjectForScripting = new HtmlInteropClass(m_wavPlayerGrid, this)
            {
                OnOutput = DebugConsole.Instance.OnOutput
            };
        }

        /// <summary>
        /// Puts a saved preview project in the web server's folder, beside the HTML5 player, and
        /// returns the player's address for it: index.html?project=(folder)&amp;scene=(scene id),
        /// without the scene when it is null (the player then starts at the start scene).
        /// </summary>
        public static string Publish(string projectPath, Scene scene)
        {
            var servedPath = ServedPath(projectPath);
            UtilityMethods.DeleteDirectory(servedPath, false);
            UtilityMethods.CopyDirectory(projectPath, servedPath);

            var address = ((App)Application.Current).Server.RequestAddress + "index.html?project=" + Uri.EscapeDataString(Path.GetFileName(servedPath));
            if (scene != null)
            {
                address += "&scene=" + Uri.EscapeDataString(scene.Id);
            }
            return address;
        }

        private static string ServedPath(string projectPath)
        {
            return Path.Combine(((App)Application.Current).Server.LocalPath, Path.GetFileName(projectPath.TrimEnd('\\', '/')));
        }

        /// <summary>
        /// Saves the web preview of the project and opens the player on the scene, or on the start
        /// scene when it is null. A failed save leaves the page as it is.
        /// </summary>
        public async Task LoadGame(Scene scene)
        {
            CurrentScene = scene;
            string address;
            try
            {
                var projectPath = await ProjectManager.Instance.SaveSparsePreview(ePlatformTarget.Masala).ConfigureAwait(false);
                if (projectPath == null)
                {
                    return;
                }
                address = Publish(projectPath, scene);
                m_projectPath = ServedPath(projectPath);
            }
            catch (Exception)
            {
                return;
            }
            await UIThread.Execute(() =>
            {
                StopAllSounds();
                m_browser.Navigate(address);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Plays a sound file of the previewed project (its path inside the project, as the player
        /// names it) and returns the id the other sound calls take, or null when there is no such
        /// file. A sound that ends is stopped and its id dropped.
        /// </summary>
        public string PlaySound(string soundName)
        {
            if (m_projectPath == null || string.IsNullOrEmpty(soundName))
            {
                return null;
            }
            var file = Path.Combine(m_projectPath, soundName.TrimStart('\\', '/'));
            if (!File.Exists(file))
            {
                return null;
            }

            var id = (++m_lastSoundId).ToString();
            var player = new MediaElement
            {
                LoadedBehavior = MediaState.Manual,
                UnloadedBehavior = MediaState.Manual,
                Source = new Uri(file)
            };
            player.MediaEnded += (sender, e) => StopSound(id);
            m_sounds[id] = player;
            m_wavPlayerGrid.Children.Add(player);
            player.Play();
            return id;
        }

        public void PauseSound(string id)
        {
            MediaElement player;
            if (id != null && m_sounds.TryGetValue(id, out player))
            {
                player.Pause();
            }
        }

        public void ResumeSound(string id)
        {
            MediaElement player;
            if (id != null && m_sounds.TryGetValue(id, out player))
            {
                player.Play();
            }
        }

        public void StopSound(string id)
        {
            MediaElement player;
            if (id != null && m_sounds.TryGetValue(id, out player))
            {
                player.Stop();
                player.Close();
                m_wavPlayerGrid.Children.Remove(player);
                m_sounds.Remove(id);
            }
        }

        public void PauseAllSounds()
        {
            foreach (var player in m_sounds.Values)
            {
                player.Pause();
            }
        }

        public void ResumeAllSounds()
        {
            foreach (var player in m_sounds.Values)
            {
                player.Play();
            }
        }

        public void StopAllSounds()
        {
            foreach (var id in m_sounds.Keys.ToList())
            {
                StopSound(id);
            }
        }

        /// <summary>
        /// Stops the sounds and releases the browser. MainPage calls it before it drops the page.
        /// </summary>
        public void Cleanup()
        {
            StopAllSounds();
            m_browser.Dispose();
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            MainPage.Instance.UpdateMainCanvas(MainPage.Instance.SceneEditorView);
            // Showing the backstage again cleans this page up and drops it.
            MainPage.Instance.IsBackStageVisible = true;
            MainPage.Instance.ShowLibraryAndAttributes();
            Keyboard.Focus(Application.Current.MainWindow);
        }
    }
}
