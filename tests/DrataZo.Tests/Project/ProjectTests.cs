/*
 * Checks a project folder before it is opened and takes its chosen files through a backup, damage
 * and restore cycle. The constructor gives each test a fresh temporary folder with an actors
 * subfolder, and Dispose deletes it recursively. The validity test builds the folder up step by
 * step, so each load result is reached in turn. The backup test makes its backup with one
 * BackupManager and restores through a second one, which has to find the earlier backup on disk.
 */
using System;
using System.IO;
using Xunit;

namespace DrataZo.Tests.Project
{
    /// <summary>
    /// A project folder's life outside the screens: the check before opening it, and the backup
    /// taken before saving over it.
    /// </summary>
    public class ProjectTests : IDisposable
    {
        /// <summary>
        /// The GUID in N format is 32 hex digits with no dashes, so each instance gets its own
        /// folder; xUnit builds one instance per test, so tests never share files.
        /// </summary>
        private readonly string m_root = Path.Combine(Path.GetTempPath(), "project-" + Guid.NewGuid().ToString("N"));

        public ProjectTests()
        {
            Directory.CreateDirectory(Path.Combine(m_root, "actors"));
        }

        public void Dispose()
        {
            Directory.Delete(m_root, true);
        }

        private string Write(string name, string text)
        {
            var path = Path.Combine(m_root, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void OpensOnlyAProjectWithItsObjectFileAndASupportedVersion()
        {
            // An empty project file is enough, because the results below depend on which other
            // files exist and on object.xml's version.
            var project = Write("Game.gameproj", "");
            // The path names a project file that was never written.
            Assert.Equal(GameLoadResults.ProjectFileNotFound, ProjectManager.IsGameProjectValid(Path.Combine(m_root, "Other.gameproj")));
            Assert.Equal(GameLoadResults.ObjectXmlNotFound, ProjectManager.IsGameProjectValid(project));

            Write("object.xml", "<game PGFVersion=\"1.0\" />");
            Assert.Equal(GameLoadResults.Success, ProjectManager.IsGameProjectValid(project));

            // Overwriting object.xml with a higher version changes the result, so the version
            // attribute is read, not just the file's presence.
            Write("object.xml", "<game PGFVersion=\"9.0\" />");
            Assert.Equal(GameLoadResults.GamePgfVerionNewer, ProjectManager.IsGameProjectValid(project));
        }

        [Fact]
        public void RestoresTheBackedUpFilesAfterTheyChange()
        {
            var scene = Write("object.xml", "scene one");
            var actor = Write(Path.Combine("actors", "hero.xml"), "hero");
            var image = Write("image.png", "png");
            var backup = new BackupManager(m_root);
            // The pattern also picks up actors/hero.xml one folder down, but not image.png.
            backup.AddFiles(m_root, "*.xml");
            Assert.True(backup.MakeBackup());

            File.WriteAllText(scene, "half saved");
            File.Delete(actor);
            File.WriteAllText(image, "changed");

            // A later start finds the backup through its manifest.
            var found = new BackupManager(m_root);
            Assert.True(found.HasFiles);
            Assert.True(found.RestoreBackup());
            Assert.Equal("scene one", File.ReadAllText(scene));
            Assert.Equal("hero", File.ReadAllText(actor));
            Assert.Equal("changed", File.ReadAllText(image));   // not chosen: not backed up

            // Deleting the backup files also removes what a new manager would discover, which is
            // why HasFiles turns false.
            Assert.True(found.DeleteBackupFiles());
            Assert.False(new BackupManager(m_root).HasFiles);
        }
    }
}
