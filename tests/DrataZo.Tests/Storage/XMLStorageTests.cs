/*
 * Saves a NetworkData through XMLStorage and loads it back, and checks that a malformed file
 * leaves the target object unchanged. The collection attribute keeps these tests from running in
 * parallel with the other classes in that collection, which share UndoManager's state.
 */
using System;
using System.IO;
using DrataZo.GameObjects;
using DrataZo.IO;
using Xunit;

namespace DrataZo.Tests.Storage
{
    /// <summary>
    /// The project's XML files, read and written through XMLStorage (reading ignores undo).
    /// </summary>
    [Collection("UndoManager")]
    public class XMLStorageTests : IDisposable
    {
        /// <summary>
        /// Each instance gets a unique base name with no extension; the storage calls and Dispose
        /// add .xml to it.
        /// </summary>
        private readonly string m_path = Path.Combine(Path.GetTempPath(), "networkKeys-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            File.Delete(m_path + ".xml");
        }

        [Fact]
        public void SavedObjectLoadsBackFromItsXmlFile()
        {
            // SaveFile takes the path without an extension and produces m_path + ".xml", which the
            // load below and Dispose both use.
            XMLStorage.Instance.SaveFile(m_path, new NetworkData { PublicKey = "pub", GameKey = "game", Provider = 2 });

            var keys = new NetworkData();
            Assert.True(XMLStorage.Instance.LoadFile(m_path + ".xml", ref keys));
            Assert.Equal("pub", keys.PublicKey);
            // PrivateKey was never set before saving, so it stays null after the load.
            Assert.Null(keys.PrivateKey);
            Assert.Equal("game", keys.GameKey);
            Assert.Equal(2, keys.Provider);
        }

        [Fact]
        public void UnreadableFileLeavesTheObjectAsItWas()
        {
            // The text has no closing tag and puts a word where Provider's number belongs.
            File.WriteAllText(m_path + ".xml", "<networkKeys><provider>two</provider>");
            var keys = new NetworkData { GameKey = "kept" };

            Assert.False(XMLStorage.Instance.LoadFile(m_path, ref keys));
            Assert.Equal("kept", keys.GameKey);
        }
    }
}
