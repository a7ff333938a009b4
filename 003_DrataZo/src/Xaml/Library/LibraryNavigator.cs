/*
 * Keeps a tab strip and the main page's navigation frame in step in both directions. Picking a tab
 * asks the main page to show the matching library page, and navigating the frame reselects the
 * matching tab. Dragging suitable data over the actor, image or audio tab switches to that tab's
 * page. A shared flag is raised while one side drives the other, so the tab selection change
 * raised by the sync is ignored instead of being sent back as a new navigation request.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Resources;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace DrataZo.Xaml.Library
{
    /// <summary>
    /// Interaction logic for LibraryNavigator.xaml
    /// </summary>
    public partial class LibraryNavigator
    {
        /// <summary>
        /// While true, OnTabChange returns at once and the drag handlers skip starting another
        /// switch; every place that sets it clears it again before returning.
        /// </summary>
        private bool m_tabChanging;

        public LibraryNavigator()
        {
            InitializeComponent();
        }

        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MainPage.Instance.SwapLibrary(false);
        }

        private void OnTabChange(object sender, SelectionChangedEventArgs e)
        {
            // Reselecting a tab in NavigationContent_Navigated raises this event; without this
            // check it would ask the main page to navigate again.
            if (m_tabChanging) return;
            var tabber = sender as TabControl;
            if (tabber == null || tabber.SelectedItem == null) return;
            var page = tabber.SelectedItem as TabItem;
            Page contentPage = null;
            // The tag is lowercased first, so "Actors" and "actors" both match; a tag with no case
            // leaves contentPage null and the request is dropped below.
            switch (page.Tag.ToString().ToLower())
            {
                case "actors":    contentPage = MainPage.Instance.ActorLibraryView; break;
                case "scenes":    contentPage = MainPage.Instance.SceneNavigationView; break;
                case "layers":    contentPage = MainPage.Instance.LayerNavigationView; break;
                case "images":    contentPage = MainPage.Instance.SpriteLibraryView; break;
                case "audio":     contentPage = MainPage.Instance.SoundLibraryView; break;
                case "game":      contentPage = MainPage.Instance.ProjectNavigationView; break;
            }

            if (contentPage == null) return;
            // Already showing this page, so no navigation is requested.
            if (MainPage.Instance.NavigationContent == contentPage)
                return;
            MainPage.Instance.UpdateNavigationControl(contentPage);
        }

        private void ActorDragOver(object sender, DragEventArgs e)
        {
            // Accepts an ImageResource object or dropped file names in the "FileNameW" format;
            // anything else is marked Handled with no effect, which refuses the drop.
            if (e.Data.GetDataPresent(typeof (ImageResource)) || e.Data.GetDataPresent("FileNameW"))
            {
                if (MainPage.Instance.NavigationContent != MainPage.Instance.ActorLibraryView)
                {
                    if (m_tabChanging) return;
                    // The flag is held only across the switch call, so a nested drag event
                    // arriving during it does not start a second switch.
                    m_tabChanging = true;
                    MainPage.Instance.UpdateNavigationControl(MainPage.Instance.ActorLibraryView);
                    m_tabChanging = false;
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void SpriteDragOver(object sender, DragEventArgs e)
        {
            // Same checks as the actor tab, but targets the sprite library page.
            if (e.Data.GetDataPresent(typeof(ImageResource)) || e.Data.GetDataPresent("FileNameW"))
            {
                if (MainPage.Instance.NavigationContent != MainPage.Instance.SpriteLibraryView)
                {
                    if (m_tabChanging) return;
                    m_tabChanging = true;
                    MainPage.Instance.UpdateNavigationControl(MainPage.Instance.SpriteLibraryView);
                    m_tabChanging = false;
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void AudioDragOver(object sender, DragEventArgs e)
        {
            // The audio tab looks for a SoundResource instead of an ImageResource, but still
            // accepts dropped file names.
            if (e.Data.GetDataPresent(typeof(SoundResource)) || e.Data.GetDataPresent("FileNameW"))
            {
                if (MainPage.Instance.NavigationContent != MainPage.Instance.SoundLibraryView)
                {
                    if (m_tabChanging) return;
                    m_tabChanging = true;
                    MainPage.Instance.UpdateNavigationControl(MainPage.Instance.SoundLibraryView);
                    m_tabChanging = false;
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void NavigationContent_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            m_tabChanging = true;
            if (e.Content == MainPage.Instance.ActorLibraryView)
            {
                // Clearing to -1 before assigning the item makes each branch select the tab from
                // no selection. Both resulting SelectionChanged events reach OnTabChange while the
                // flag is set, so they are ignored.
                TabberJabber.SelectedIndex = -1;
                TabberJabber.SelectedItem = ActorTab;
            }
            else if (e.Content == MainPage.Instance.SceneNavigationView)
            {
                TabberJabber.SelectedIndex = -1;
                TabberJabber.SelectedItem = SceneTab;
            }
            else if (e.Content == MainPage.Instance.LayerNavigationView)
            {
                TabberJabber.SelectedIndex = -1;
                TabberJabber.SelectedItem = LayerTab;
            }
            else if (e.Content == MainPage.Instance.SpriteLibraryView)
            {
                TabberJabber.SelectedIndex = -1;
                TabberJabber.SelectedItem = ImageTab;
            }
            else if (e.Content == MainPage.Instance.SoundLibraryView)
            {
                TabberJabber.SelectedIndex = -1;
                TabberJabber.SelectedItem = AudioTab;
            }
            else
            {
                // Any content not matched above, including the project navigation page, selects
                // the Game tab.
                TabberJabber.SelectedIndex = -1;
                TabberJabber.SelectedItem = GameTab;
            }
            // Clearing the flag lets later tab clicks by the user trigger navigation again.
            m_tabChanging = false;
        }
    }
}
