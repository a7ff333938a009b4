/*
 * Keeps the project's five asset lists and reports any change to a list as a PropertyChanged event
 * named after that list's property, using handlers subscribed in the constructor.
 * ValidateExistence checks every entry against the files in the project folder and removes those
 * without a file, going through the same lists and so through the same notifications.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using DrataZo.Undo;

namespace DrataZo.GameObjects.Resources
{
    /// <summary>
    /// The project's assets.xml: the sounds, music, images, fonts and custom behavior files of the
    /// project. A change to one list is announced as a change of the property of that name.
    /// </summary>
    [Serializable]
    [XmlRoot("assets")]
    public class Assets : IType, INotifyPropertyChanged
    {
        /// <summary>
        /// The lists are readonly, so the constructor's subscriptions stay attached for the
        /// object's life. XmlSerializer fills these same instances when loading, because the
        /// properties have no setter.
        /// </summary>
        private readonly UndoableList<SoundResource> m_sounds = new UndoableList<SoundResource>();
        private readonly UndoableList<MusicResource> m_music = new UndoableList<MusicResource>();
        private readonly UndoableList<ImageResource> m_images = new UndoableList<ImageResource>();
        private readonly UndoableList<FontResource> m_fonts = new UndoableList<FontResource>();
        private readonly UndoableList<FileRecord> m_behaviors = new UndoableList<FileRecord>();

        public Assets()
        {
            // The handlers ignore what kind of change happened. An add, remove, replace or reset
            // is each reported as the whole property changing.
            m_sounds.CollectionChanged += (sender, e) => OnPropertyChanged("Sounds");
            m_music.CollectionChanged += (sender, e) => OnPropertyChanged("Music");
            m_images.CollectionChanged += (sender, e) => OnPropertyChanged("Images");
            m_fonts.CollectionChanged += (sender, e) => OnPropertyChanged("Fonts");
            m_behaviors.CollectionChanged += (sender, e) => OnPropertyChanged("Behaviors");
        }

        [XmlIgnore]
        public string Type
        {
            get { return "assets"; }
        }

        [XmlArray("sounds")]
        [XmlArrayItem("sound")]
        public UndoableList<SoundResource> Sounds
        {
            get { return m_sounds; }
        }

        [XmlArray("music")]
        [XmlArrayItem("music")]
        public UndoableList<MusicResource> Music
        {
            get { return m_music; }
        }

        [XmlArray("images")]
        [XmlArrayItem("image")]
        public UndoableList<ImageResource> Images
        {
            get { return m_images; }
        }

        [XmlArray("fonts")]
        [XmlArrayItem("font")]
        public UndoableList<FontResource> Fonts
        {
            get { return m_fonts; }
        }

        [XmlArray("behaviors")]
        [XmlArrayItem("file")]
        public UndoableList<FileRecord> Behaviors
        {
            get { return m_behaviors; }
        }

        /// <summary>
        /// Drops every asset whose file is no longer in the project folder, or that has no file
        /// record.
        /// </summary>
        public void ValidateExistence()
        {
            string project = ProjectManager.Instance.FullProjectPath;

            // The null check on FileRecord comes first and short-circuits, so a path is never
            // built from a missing record. For images this matters because FullPath reads the
            // record's Name.
            RemoveMissing(m_sounds, sound => sound.FileRecord == null || !File.Exists(sound.FullPathOfOgg));
            RemoveMissing(m_music, music => music.FileRecord == null || !File.Exists(music.FullPathOfMusic));
            RemoveMissing(m_images, image => image.FileRecord == null || !File.Exists(image.FullPath));
            // Font paths are formed here from the project path, the fonts folder and the record
            // name, the same way the FontResource constructor builds its copy target.
            RemoveMissing(m_fonts, font => font.FileRecord == null || !File.Exists(project + Globals.GSFontsPath + font.FileRecord.Name));
            // Behavior entries are FileRecords themselves, so there is no record to null-check.
            // Their name is appended straight to the behaviors folder.
            RemoveMissing(m_behaviors, file => !File.Exists(project + Globals.GSBehaviorsPath + file.Name));
        }

        private static void RemoveMissing<T>(UndoableList<T> list, Func<T, bool> isMissing)
        {
            // Walks backward so that RemoveAt never shifts an item that is still unchecked. For
            // example, with three items where index 1 is missing, removing it leaves index 0 as
            // the next one checked. An empty list skips the loop.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (isMissing(list[i]))
                {
                    list.RemoveAt(i);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate first means a subscriber that leaves between the null check and
            // the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
