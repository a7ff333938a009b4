using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DrataZo.GameObjects;
using DrataZo.Localization;

namespace DrataZo.Utility
{
    /// <summary>
    /// Helpers shared by the whole editor: localized text, file and folder chores, visual tree
    /// walks, tag lists and copy names.
    /// </summary>
    public static class UtilityMethods
    {
        #region Localization

        /// <summary>
        /// The text in the user's language. The text itself is the key; text without a
        /// translation is returned as it is.
        /// </summary>
        public static string ToLocalizedString(this string text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return text;
            }
            return Strings.ResourceManager.GetString(text, Strings.Culture) ?? text;
        }

        public static string ToLocalizedString(this Enum value)
        {
            return value.ToString().ToLocalizedString();
        }

        public static void Exception(string title, string text)
        {
            MessageBox.Show(text, title, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        #endregion

        #region Files and folders

        /// <summary>
        /// The path with one separator at its end.
        /// </summary>
        public static string AddBackslash(string path)
        {
            if (path.EndsWith(Path.DirectorySeparatorChar.ToString()) || path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                return path;
            }
            return path + Path.DirectorySeparatorChar;
        }

        public static bool IsValidFileName(string name)
        {
            return name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// The path relative to the folder basePath.
        /// </summary>
        public static string MakeRelativePath(string path, string basePath)
        {
            var baseUri = new Uri(AddBackslash(Path.GetFullPath(basePath)));
            var relativeUri = baseUri.MakeRelativeUri(new Uri(Path.GetFullPath(path)));
            return Uri.UnescapeDataString(relativeUri.ToString()).Replace('/', Path.DirectorySeparatorChar);
        }

        public static long GetFileSize(this string path)
        {
            var file = new FileInfo(path);
            return file.Exists ? file.Length : 0;
        }

        /// <summary>
        /// Creates the folder and its parents; false when that fails.
        /// </summary>
        public static bool CreateDirectory(string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("CreateDirectory {0}: {1}", path, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Copies the file, replacing the target; false when that fails.
        /// </summary>
        public static bool CopyFile(string source, string target)
        {
            try
            {
                File.Copy(source, target, true);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("CopyFile {0}: {1}", source, e.Message);
                return false;
            }
        }

        /// <summary>
        /// True when the file is gone afterwards (a missing file counts as deleted).
        /// </summary>
        public static bool DeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                }
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("DeleteFile {0}: {1}", path, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Deletes the folder with everything in it. A safe delete leaves read-only files (and
        /// fails on them); an unsafe one clears their read-only flag first. True when the folder
        /// is gone afterwards.
        /// </summary>
        public static bool DeleteDirectory(string path, bool safe)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    if (!safe)
                    {
                        foreach (var file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                        {
                            File.SetAttributes(file, FileAttributes.Normal);
                        }
                    }
                    Directory.Delete(path, true);
                }
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine("DeleteDirectory {0}: {1}", path, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Empties the folder and keeps it.
        /// </summary>
        public static void DeleteDirectoryContents(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            foreach (var file in Directory.GetFiles(path))
            {
                DeleteFile(file);
            }
            foreach (var folder in Directory.GetDirectories(path))
            {
                DeleteDirectory(folder, false);
            }
        }

        /// <summary>
        /// Copies the folder's files and subfolders into target, replacing files already there.
        /// </summary>
        public static void CopyDirectory(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (var file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
            foreach (var folder in Directory.GetDirectories(source))
            {
                CopyDirectory(folder, Path.Combine(target, Path.GetFileName(folder)));
            }
        }

        #endregion

        #region Visual tree

        /// <summary>
        /// The nearest T among the object and its visual parents, or null.
        /// </summary>
        public static T GetVisualParent<T>(this object childObject) where T : DependencyObject
        {
            var child = childObject as DependencyObject;
            while ((child != null) && !(child is T))
                child = VisualTreeHelper.GetParent(child);

            return child as T;
        }

        /// <summary>
        /// Every T below the object in the visual tree, parents before their children.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                yield break;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T)
                {
                    yield return (T)child;
                }
                foreach (var descendant in FindVisualChildren<T>(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// Sets the data context again, so every binding reads its source anew.
        /// </summary>
        public static void RefreshDataContext(this FrameworkElement element)
        {
            var dataContext = element.DataContext;
            element.DataContext = null;
            element.DataContext = dataContext;
        }

        // WPF sets ItemsControl.AlternationIndex only on the items of one level; nested tree items
        // get theirs through its internal setter, looked up at first use.
        private static MethodInfo ms_setAlternationIndex;

        /// <summary>
        /// Gives the item the alternation index that follows its place in the shown tree
        /// (index modulo the tree's AlternationCount) and returns the index of the next row.
        /// </summary>
        public static int SetAlternationIndex(this TreeViewItem item, int index)
        {
            var tree = item.GetVisualParent<TreeView>();
            if (tree != null && tree.AlternationCount > 0)
            {
                if (ms_setAlternationIndex == null)
                {
                    ms_setAlternationIndex = typeof(ItemsControl).GetMethod("SetAlternationIndex", BindingFlags.NonPublic | BindingFlags.Static);
                }
                ms_setAlternationIndex.Invoke(null, new object[] { item, index % tree.AlternationCount });
            }
            return index + 1;
        }

        /// <summary>
        /// Numbers the shown rows below the item, going into expanded items, and returns the
        /// index of the next row.
        /// </summary>
        public static int SetAlternationIndexRecursively(this TreeViewItem item, int index)
        {
            foreach (var child in item.Items)
            {
                var childItem = item.ItemContainerGenerator.ContainerFromItem(child) as TreeViewItem;
                if (childItem == null)
                {
                    continue;
                }
                index = childItem.SetAlternationIndex(index);
                if (childItem.IsExpanded)
                {
                    index = childItem.SetAlternationIndexRecursively(index);
                }
            }
            return index;
        }

        #endregion

        #region Tags and names

        /// <summary>
        /// The tags of a tab-separated text; null for null text.
        /// </summary>
        public static List<string> TabDelimitedToList(string text)
        {
            if (text == null)
            {
                return null;
            }
            return text.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        public static string ListToTabDelimited(List<string> list)
        {
            return String.Join("\t", list);
        }

        public enum NextNameMode
        {
            Instances,
            Prototypes,
            Scenes
        }

        /// <summary>
        /// A name for a copy that no other object of the kind has: "Name copy", then "Name copy 2",
        /// "Name copy 3"… A name that already ends in "copy" or "copy N" is counted on.
        /// </summary>
        public static string NextCopyName(string name, NextNameMode mode)
        {
            var used = new HashSet<string>(UsedNames(mode));
            var copy = " " + "copy".ToLocalizedString();
            var baseName = name ?? String.Empty;
            var copyIndex = baseName.LastIndexOf(copy, StringComparison.Ordinal);
            int number;
            if (copyIndex >= 0)
            {
                var rest = baseName.Substring(copyIndex + copy.Length).Trim();
                if (rest.Length == 0 || Int32.TryParse(rest, out number))
                {
                    baseName = baseName.Substring(0, copyIndex);
                }
            }

            var candidate = baseName + copy;
            for (number = 2; used.Contains(candidate); number++)
            {
                candidate = baseName + copy + " " + number;
            }
            return candidate;
        }

        private static IEnumerable<string> UsedNames(NextNameMode mode)
        {
            var game = ProjectManager.Instance.Game;
            switch (mode)
            {
                case NextNameMode.Prototypes:
                    return game.Prototypes.Where(actor => actor.Name != null).Select(actor => actor.Name.Text);
                case NextNameMode.Scenes:
                    return game.Scenes.Select(scene => scene.Name);
                default:
                    return game.Scenes.SelectMany(scene => scene.Layers).SelectMany(layer => layer.Actors)
                        .Where(actor => actor.Name != null).Select(actor => actor.Name.Text);
            }
        }

        #endregion
    }
}
