/*
 * Code-behind for a sound library panel. When the panel receives a Game as its DataContext, it
 * creates one SoundLibraryViewModel and gives it to both the tree view and the toolbar. Toolbar
 * clicks add or remove items through the tree view. Dropped files are passed to the view model's
 * AddItems. Double-clicking a music or sound resource opens its file from the project's sounds
 * folder.
 */
namespace DrataZo.Xaml.Library
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    public partial class SoundLibrary
    {
        public SoundLibrary()
        {
            this.InitializeComponent();
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A fresh view model is built only when the new value is a Game; any other value
            // leaves the current view models in place.
            if (e.NewValue is DrataZo.GameObjects.Game)
            {
                this.m_treeView.DataContext = new DrataZo.Xaml.ViewModel.Library.SoundLibraryViewModel();
                // The toolbar shares the tree's instance, so its bindings see the same state the
                // tree edits.
                this.m_toolBar.DataContext = m_treeView.DataContext;
            }

        }

        private void OnAddItem(object sender, RoutedEventArgs e)
        {
            this.m_treeView.AddItem();
            this.m_treeView.ExpandNodeAll();
        }

        private void OnRemoveItem(object sender, RoutedEventArgs e)
        {
            this.m_treeView.RemoveSelectedItems();
        }

        private void TreeViewStylusButtonDown(object sender, StylusButtonEventArgs e)
        {
            var vm = m_treeView.DataContext;
        }

        /// <summary>
        /// Returns true only when the data holds a "FileDrop" payload and the tree's DataContext is
        /// a SoundLibraryViewModel; it then passes on AddItems' result, and otherwise returns
        /// false.
        /// </summary>
        public override bool HandleReceive(object sender, object originalSource, IDataObject data, Point receivePosition, DragDropKeyStates keys)
        {
            bool handled = false;
            if (data.GetDataPresent("FileDrop"))
            {
                // The "as" cast yields null for a non-array payload, and that null still reaches
                // AddItems.
                string[] filePaths = data.GetData("FileDrop") as string[];
                var vm = m_treeView.DataContext as ViewModel.Library.SoundLibraryViewModel;
                if (vm != null)
                {
                    handled = vm.AddItems(filePaths);
                }
            }
            return handled;
        }

        private void TreeViewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var selected = m_treeView.SelectedItem;
            if (selected == null) { return; }
            // Both the runtime type and the Type string must match before any file path is built.
            if (!(selected is GameObjects.Resources.MusicResource) && !(selected is GameObjects.Resources.SoundResource)) { return; }
            var resource = (GameObjects.Resources.Resource) m_treeView.SelectedItem;
            if (! ((resource.Type == "music") || (resource.Type == "sound"))) { return; }

            string path = ProjectManager.Instance.ProjectDirectory;

            // For example, a ProjectDirectory of "C:\Proj" and a file named "boom.wav" give
            // "C:\Proj\sounds\boom.wav".
            path += @"\sounds\" + resource.FileRecord.Name;

            // A missing file is ignored silently, so Process.Start only receives existing paths.
            if (!System.IO.File.Exists(path)) { return; }

            System.Diagnostics.Process.Start(path);
        }

        private void Validation_DragOver(object sender, DragEventArgs e)
        {
            if (!(
                e.Data.GetDataPresent(typeof(DrataZo.GameObjects.Resources.SoundResource))
                || e.Data.GetDataPresent("FileNameW")
                ||
                 e.Data.GetDataPresent(typeof(DrataZo.GameObjects.Resources.MusicResource))
                || e.Data.GetDataPresent("FileNameW")

            ))
            {
                // Setting no effect and marking the event handled refuses the drop; matching data
                // leaves the event untouched.
                e.Effects = DragDropEffects.None;
                e.Handled = true;

            }
        }

    }
}
