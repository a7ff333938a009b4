/*
 * Code-behind for a resource dictionary of tree view styles that previews one music or sound
 * resource at a time from a toggle button, keeps row alternation indexes current, and opens an
 * image on double-click. The m_playingSound field is the shared state: ToggleButton_Click sets it,
 * and the SoundStopped and asset-list handlers clear it and uncheck its button when playback ends
 * or the resource is gone. The PropertyChanging/PropertyChanged pair moves the Assets subscription
 * from the old assets object to the new one when the project's assets are replaced. Two attached
 * bool properties for drag-over state are also registered here.
 */
using System.Runtime.CompilerServices;

namespace DrataZo.Xaml
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using DrataZo.Utility;


    public partial class TreeViewStyles : ResourceDictionary
    {
        /// <summary>
        /// Subscribes to the static SoundStopped event and to the project manager's notifications;
        /// the Assets subscription is made here only when Assets already exists, otherwise
        /// ProjectManager_PropertyChanged adds it once Assets is set.
        /// </summary>
        public TreeViewStyles()
        {
            m_playingSound = null;
            ProjectManager.SoundStopped += new ProjectManager.SoundStoppedEventHandler(AssetList_SoundStopped);
            ProjectManager.Instance.PropertyChanging += new System.ComponentModel.PropertyChangingEventHandler(ProjectManager_PropertyChanging);
            ProjectManager.Instance.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(ProjectManager_PropertyChanged);
            if (ProjectManager.Instance.Assets != null)
            {
                ProjectManager.Instance.Assets.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Assets_PropertyChanged);
            }
        }

        ~TreeViewStyles()
        {
            // Removing a newly created delegate works because delegate equality compares target
            // and method, so this detaches the handler added in the constructor.
            ProjectManager.SoundStopped -= new ProjectManager.SoundStoppedEventHandler(AssetList_SoundStopped);
        }

        public static bool GetIsValidDragOver(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsValidDragOverProperty);
        }

        public static void SetIsValidDragOver(DependencyObject obj, bool value)
        {
            obj.SetValue(IsValidDragOverProperty, value);
        }

        /// <summary>
        /// Attached bool that can be set on any DependencyObject and defaults to false; the Get/Set
        /// pair above is the accessor pattern XAML uses for it.
        /// </summary>
        public static readonly DependencyProperty IsValidDragOverProperty =
            DependencyProperty.RegisterAttached("IsValidDragOver", typeof(bool), typeof(TreeViewStyles), new UIPropertyMetadata(false));

        public static bool GetIsLayerDragOver(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsLayerDragOverProperty);
        }

        public static void SetIsLayerDragOver(DependencyObject obj, bool value)
        {
            obj.SetValue(IsLayerDragOverProperty, value);
        }

        /// <summary>
        /// Second attached bool of the same shape and default, separate from IsValidDragOver so the
        /// two drag-over states can be set independently.
        /// </summary>
        public static readonly DependencyProperty IsLayerDragOverProperty =
            DependencyProperty.RegisterAttached("IsLayerDragOver", typeof(bool), typeof(TreeViewStyles), new UIPropertyMetadata(false));

        void ProjectManager_PropertyChanging(object sender, System.ComponentModel.PropertyChangingEventArgs e)
        {
            // Runs before Assets changes, while Instance.Assets still holds the old object, so the
            // handler is detached from that object; the name match ignores case.
            if (string.Equals("assets", e.PropertyName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (ProjectManager.Instance.Assets != null)
                {
                    ProjectManager.Instance.Assets.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Assets_PropertyChanged);
                }
            }
        }

        void ProjectManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Runs after the change, so Assets is now the new object and the handler follows it.
            if (string.Equals("assets", e.PropertyName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (ProjectManager.Instance.Assets != null)
                {
                    ProjectManager.Instance.Assets.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Assets_PropertyChanged);
                }
            }
        }

        void Assets_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // When the music list changes, the playing resource is looked up by name in that list;
            // if no entry has the same name, playback stops, its button is unchecked and the state
            // is cleared.
            if (string.Equals("music", e.PropertyName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (m_playingSound != null)
                {
                    
                    bool found = false;
                    foreach (DrataZo.GameObjects.Resources.MusicResource music in ProjectManager.Instance.Assets.Music)
                    {
                        if (m_playingSound.m_name == music.Name)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        MainPage.Instance.StopMusic();
                        m_playingSound.m_button.IsChecked = false;
                        m_playingSound = null;
                    }
                }
            }
            else if (string.Equals("sounds", e.PropertyName, StringComparison.InvariantCultureIgnoreCase))
            {
                // Same name lookup against the sounds list; StopMusic is also what ends a sound
                // preview.
                if (m_playingSound != null)
                {
                    bool found = false;
                    foreach (DrataZo.GameObjects.Resources.SoundResource sound in ProjectManager.Instance.Assets.Sounds)
                    {
                        if (m_playingSound.m_name == sound.Name)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        MainPage.Instance.StopMusic();
                        m_playingSound.m_button.IsChecked = false;
                        m_playingSound = null;
                    }
                }
            }
        }

        void TreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            // The lambda captures sender and e, so each later Remove among this item's children
            // reruns the alternation update from the same item.
            var item = sender as TreeViewItem;

            ((System.Collections.Specialized.INotifyCollectionChanged)item.Items).CollectionChanged += (innerSender, innerE) =>
                {
                    // Update the alternation index on the remove operation.
                    if (innerE.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                    {
                        TreeViewItem_UpdateAlternationIndex(sender, e);
                    }
                };

            TreeViewItem_UpdateAlternationIndex(sender, e);
        }

        void TreeViewItem_UpdateAlternationIndex(object sender, RoutedEventArgs e)
        {
            // Indexes are recomputed over the whole owning TreeView, because removing rows in one
            // branch shifts the index of every row after it.
            TreeView parent = Utility.UtilityMethods.GetVisualParent<TreeView>(sender);
            // With AlternationCount 0 the modulo below would throw DivideByZeroException, so that
            // case returns early, as do a missing or empty tree.
            if (parent == null || !parent.HasItems || parent.AlternationCount == 0) return;

            int alternationIndex = 0;
            foreach (var item in parent.Items)
            {
                var treeViewItem = (TreeViewItem)parent.ItemContainerGenerator.ContainerFromItem(item);
                // The value returned for this item becomes the starting index of the next, so
                // numbering runs on across the top-level items.
                alternationIndex = treeViewItem.SetAlternationIndex(alternationIndex);
                
                if (treeViewItem.IsExpanded)
                {
                    // Only expanded items have children to number; the running index is wrapped
                    // into range, e.g. with AlternationCount 2 a returned 5 becomes 1.
                    alternationIndex = treeViewItem.SetAlternationIndexRecursively(alternationIndex) % parent.AlternationCount;
                }
            }
        }
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            var check = sender as System.Windows.Controls.Primitives.ToggleButton;

            

            var resource = check.DataContext as DrataZo.GameObjects.Resources.Resource;
            // Toggle buttons bound to any other resource type do nothing.
            if (!(resource is DrataZo.GameObjects.Resources.MusicResource) && !(resource is DrataZo.GameObjects.Resources.SoundResource)) return;

            if (check.IsChecked == true)
            {
                // Only one preview plays at a time: the previous one is stopped and its button
                // unchecked before the new one starts.
                if (m_playingSound != null)
                {
                    MainPage.Instance.StopMusic();
                    m_playingSound.m_button.IsChecked = false;
                    m_playingSound = null;
                }

                var data = new SoundData();
                data.m_name = resource.Name;
                data.m_resource = resource;
                data.m_button = check;

                // Stored before playback starts; m_id is filled in from PlayMusic's return value.
                m_playingSound = data;
                if (resource is DrataZo.GameObjects.Resources.SoundResource)
                {
                    var path = ((GameObjects.Resources.SoundResource)resource).FullPathOfOgg;
                    // A sound is converted from OGG to a WAV file with a random name in
                    // App.TempPath and played from there; music resources play from their own
                    // path.
                    var newPath = System.IO.Path.ChangeExtension(System.IO.Path.Combine(App.TempPath, System.IO.Path.GetRandomFileName()), "wav");
                    var error = DrataZo.Utility.AudioConverter.ConvertAudio(path, newPath, DrataZo.Utility.AudioFormatType.OGG, DrataZo.Utility.AudioFormatType.WAV);
                    if (string.IsNullOrEmpty(error))
                    {
                        data.m_id = MainPage.Instance.PlayMusic(newPath);
                    }
                    else
                    {
                        // On a conversion error the state is cleared, so no later SoundStopped id
                        // can match it.
                        m_playingSound = null;
                    }
                    
                }
                else
                {
                    data.m_id = MainPage.Instance.PlayMusic(((DrataZo.GameObjects.Resources.MusicResource)resource).FullPathOfMusic);
                }


            }
            else
            {                
                // The button is already unchecked by the click, so only playback and the state
                // need clearing.
                if (m_playingSound != null)
                {
                    MainPage.Instance.StopMusic();
                    m_playingSound = null;
                }
            }
        }


        void AssetList_SoundStopped(long soundId)
        {
            // Matches by the id PlayMusic returned, so a stop for other playback leaves the
            // current button checked.
            if (m_playingSound != null && soundId == m_playingSound.m_id)
            {
                m_playingSound.m_button.IsChecked = false;
                m_playingSound = null;
            }
        }

        /// <summary>
        /// Active preview: the name used by the asset-list check, the playback id matched in
        /// AssetList_SoundStopped, the resource, and the button to uncheck when it ends.
        /// </summary>
        private class SoundData
        {
            public string m_name;
            public long m_id;
            public GameObjects.Resources.Resource m_resource;
            public System.Windows.Controls.Primitives.ToggleButton m_button;
        }

        SoundData m_playingSound;

        private void StackPanel_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a double-click on an element whose DataContext is an ImageResource opens the
            // image.
            if (e.ClickCount == 2)
            {

                var resource = (sender as FrameworkElement).DataContext as GameObjects.Resources.ImageResource;
                if (resource != null)
                {
                    System.Diagnostics.Process process = new System.Diagnostics.Process();

                    process.StartInfo.FileName = "rundll32.exe";
                    // Runs rundll32.exe with a DLL entry point from the system directory, followed
                    // by the image's full path.
                    process.StartInfo.Arguments = Environment.SystemDirectory + "\\shimgvw.dll, ImageView_Fullscreen " + resource.FullPath;
                    process.Start();
                }

            }
        }
    }
}
