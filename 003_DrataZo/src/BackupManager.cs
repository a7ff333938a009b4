/*
 * Keeps a list of files under a root folder, stored as paths relative to that root. It copies them
 * into a backup folder inside the root, restores them from it, and can delete the originals or the
 * whole backup. The list is read from a manifest file in the backup folder when the object is
 * built. It is written back only after a fully successful backup, so a failed backup leaves the
 * earlier manifest in place. Callers add files and then call MakeBackup; RestoreBackup and
 * DeleteOriginalFiles work from the same list.
 */
using System.Collections.Generic;
using System.IO;

using DrataZo.Utility;

namespace DrataZo
{
    internal class BackupManager
    {
        public static readonly string BackupFolderName = ".gsbackup";
        public static readonly string ManifestFileName = ".manifest";

        protected string _RootPath;
        protected string _BackupPath;
        protected string _ManifestPath;

        protected List<string> _FileList = new List<string>();

        public bool HasFiles
        {
            get { return _FileList.Count > 0; }
        }

        public string BackupPath
        {
            get { return _BackupPath; }
        }

        // constructor
        public BackupManager(string RootPath)
        {
            // Paths must be computed first, since LoadManifest reads the manifest path they set.
            ComputeFolderNames(RootPath);
            LoadManifest();
        }

        protected void ComputeFolderNames(string RootPath)
        {
            // Both derived paths build on this root as returned by AddBackslash, and AddFile
            // strips exactly its length from accepted paths.
            _RootPath = UtilityMethods.AddBackslash(RootPath);
            _BackupPath = Path.Combine(_RootPath, BackupFolderName);
            _ManifestPath = Path.Combine(_BackupPath, ManifestFileName);
        }

        // only existing files or folders inside the root and outside the backup folder can be added
        public bool CanFileBeAdded(string FileName)
        {
            // Plain StartsWith is culture-aware and case-sensitive, so a path that differs from
            // the root only in letter case is rejected. Paths inside the backup folder are refused
            // so backup copies are not added as originals.
            return FileName.StartsWith(_RootPath) && !FileName.StartsWith(_BackupPath) && (File.Exists(FileName) || Directory.Exists(FileName));
        }

        protected void LoadManifest()
        {
            // With no manifest the list stays empty and HasFiles is false.
            if (File.Exists(_ManifestPath))
            {
                using (StreamReader reader = new StreamReader(_ManifestPath))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                        _FileList.Add(line);
                }
            }
        }

        protected void SaveManifest()
        {
            using (StreamWriter writer = new StreamWriter(_ManifestPath))
            {
                foreach (string fileName in _FileList)
                    writer.WriteLine(fileName);
            }
        }

        public void AddFile(string FileToAdd)
        {
            if (CanFileBeAdded(FileToAdd))
                _FileList.Add(FileToAdd.Substring(_RootPath.Length));
        }

        public void AddFiles(string[] FilesToAdd)
        {
            foreach (string fileName in FilesToAdd)
                AddFile(fileName);
        }

        public void AddFiles(string DirectoryToAdd, string FileMask)
        {
            if (!Directory.Exists(DirectoryToAdd))
                return;

            DirectoryToAdd = UtilityMethods.AddBackslash(DirectoryToAdd);
            // The directory itself must lie inside the root and outside the backup folder. Each
            // file found is still checked by AddFile, so a recursive search from the root skips
            // files in the backup folder.
            if (!CanFileBeAdded(DirectoryToAdd))
                return;

            string[] files = Directory.GetFiles(DirectoryToAdd, FileMask, SearchOption.AllDirectories);
            AddFiles(files);
        }

        public bool MakeBackup()
        {
            // Success starts from whether the backup folder could be created; after that only
            // failed copies count, not failed subfolder creation.
            bool success = UtilityMethods.CreateDirectory(_BackupPath);

            foreach (string fileName in _FileList)
            {
                string source = Path.Combine(_RootPath, fileName);
                // The target mirrors the relative layout, e.g. img\a.png goes to
                // .gsbackup\img\a.png under the root.
                string target = Path.Combine(_BackupPath, fileName);

                UtilityMethods.CreateDirectory(Path.GetDirectoryName(target));
                if (!UtilityMethods.CopyFile(source, target))
                    success = false;
            }

            // The manifest is written only when the backup folder was created and every copy
            // succeeded.
            if (success)
                SaveManifest();

            return success;
        }

        public bool RestoreBackup()
        {
            bool success = true;

            // A failed copy does not stop the loop; the remaining files are still restored and
            // false is returned at the end.
            foreach (string fileName in _FileList)
            {
                string original = Path.Combine(_RootPath, fileName);
                string backup = Path.Combine(_BackupPath, fileName);

                if (!UtilityMethods.CopyFile(backup, original))
                    success = false;
            }

            return success;
        }

        public bool DeleteOriginalFiles()
        {
            bool success = true;

            foreach (string fileName in _FileList)
            {
                string original = Path.Combine(_RootPath, fileName);

                if (!UtilityMethods.DeleteFile(original))
                    success = false;
            }

            return success;
        }

        public bool DeleteBackupFiles()
        {
            return UtilityMethods.DeleteDirectory(_BackupPath, false);
        }
    }
}
