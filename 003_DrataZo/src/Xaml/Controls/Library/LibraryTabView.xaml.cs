/*
 * Switches the library's tabs while something is dragged over a tab header, and opens the tab at
 * index 2 when the data context becomes a Game. Each drag-over handler accepts only the data types
 * it lists and marks the event handled either way. On a match it also selects its own tab.
 */
using DrataZo.GameObjects;
using DrataZo.GameObjects.Resources;
using DrataZo.Xaml.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace DrataZo.Xaml.Controls.Library
{
    /// <summary>
    /// Interaction logic for LibraryTabView.xaml
    /// </summary>
    public partial class LibraryTabView : UserControl
    {
        public LibraryTabView()
        {
            InitializeComponent();
        }

        private void ActorsTab_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Accepts image resources, or files dragged from the Windows shell, which arrive in
            // the "FileNameW" format.
            if (e.Data.GetDataPresent(typeof(ImageResource)) || e.Data.GetDataPresent("FileNameW"))
            {
                e.Effects = DragDropEffects.All;
                e.Handled = true;

                // Drag-over fires repeatedly as the pointer moves, so the tab is set only when it
                // differs.
                if (MainTabControl.SelectedItem != ActorsTab)
                    MainTabControl.SelectedItem = ActorsTab;
            }
            else
            {
                // The event is handled even when the drop is refused, so later handlers on the
                // route don't replace the None effect.
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        private void AssetsTab_PreviewDragOver(object sender, DragEventArgs e)
        {
            // Same as the actors tab, but sound resources are accepted too.
            if (e.Data.GetDataPresent(typeof(SoundResource)) || e.Data.GetDataPresent(typeof(ImageResource)) || e.Data.GetDataPresent("FileNameW"))
            {
                e.Effects = DragDropEffects.All;
                e.Handled = true;

                if (MainTabControl.SelectedItem != AssetsTab)
                    MainTabControl.SelectedItem = AssetsTab;
            }
            else
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Unlike the other two tabs, this one handles the bubbling DragOver, and it accepts only
        /// behavior view models.
        /// </summary>
        private void BehaviorsTab_DragOver(object sender, DragEventArgs e)
        {
			if (e.Data.GetDataPresent(typeof(BehaviorViewModel)))
            {
                e.Effects = DragDropEffects.All;
                e.Handled = true;

                if (MainTabControl.SelectedItem != BehaviorsTab)
                    MainTabControl.SelectedItem = BehaviorsTab;
            }
            else
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
            }
        }

        // Selects the actors tab when a game is loaded.
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(e.NewValue is Game)
            {
                // The index is fixed, so reordering the tabs in markup changes which tab opens.
                MainTabControl.SelectedIndex = 2;
            }
        }
    }
}
