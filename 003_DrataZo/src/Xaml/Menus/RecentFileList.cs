using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DrataZo.Xaml.Menus
{
    /// <summary>
    /// The "Open Recent" menu: the project files opened last, newest first, above the items the
    /// menu is given in XAML (Clear History). The list is kept in the registry through
    /// RegistryPersister, so every instance shows the same files; the items are rebuilt when the
    /// menu loads, opens or changes.
    /// </summary>
    public class RecentFileList : MenuItem
    {
        public const int MaxNumberOfFiles = 9;

        private readonly List<MenuItem> m_fileItems = new List<MenuItem>();

        public RecentFileList()
        {
            Loaded += (sender, e) => Refresh();
            SubmenuOpened += (sender, e) => Refresh();
        }

        /// <summary>
        /// Raised when the user picks one of the files.
        /// </summary>
        public event EventHandler<MenuClickEventArgs> MenuClick;

        /// <summary>
        /// A new list on each call, so callers may remove files while they walk it.
        /// </summary>
        public List<string> RecentFiles
        {
            get { return RegistryPersister.RecentFiles(MaxNumberOfFiles); }
        }

        /// <summary>
        /// Puts the file at the top of the list (once).
        /// </summary>
        public void InsertFile(string filepath)
        {
            RegistryPersister.InsertFile(filepath, MaxNumberOfFiles);
            Refresh();
        }

        public void RemoveFile(string filepath)
        {
            RegistryPersister.RemoveFile(filepath, MaxNumberOfFiles);
            Refresh();
        }

        private void Refresh()
        {
            foreach (var item in m_fileItems)
            {
                Items.Remove(item);
            }
            m_fileItems.Clear();

            foreach (string file in RecentFiles)
            {
                // A single underscore in a header marks an access key, so each one is doubled.
                var item = new MenuItem { Header = file.Replace("_", "__") };
                item.Click += (sender, e) =>
                {
                    var handler = MenuClick;
                    if (handler != null)
                    {
                        handler(this, new MenuClickEventArgs(file));
                    }
                };
                Items.Insert(m_fileItems.Count, item);
                m_fileItems.Add(item);
            }
        }

        public class MenuClickEventArgs : EventArgs
        {
            public MenuClickEventArgs(string filepath)
            {
                Filepath = filepath;
            }

            public string Filepath { get; private set; }
        }
    }
}
