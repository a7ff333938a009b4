/*
 * Presents the project's sounds and music as one list and passes add and remove requests on to
 * ProjectManager. A change in either collection announces RootItems as changed, so bindings fetch
 * a fresh list. Files reach the project only through AddItems, whether they are given by path or
 * picked in Add's dialog.
 */
using DrataZo.GameObjects.Resources;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrataZo.Xaml.ViewModel.Library {
    /// <summary>
    /// View model for the sound library panel: the project's sounds followed by its music.
    /// </summary>
    public class SoundLibraryViewModel : CategoryViewModel {
        public SoundLibraryViewModel() {
            ProjectManager.Instance.Sounds.CollectionChanged += (sender, e) => OnPropertyChanged("RootItems");
            ProjectManager.Instance.Music.CollectionChanged += (sender, e) => OnPropertyChanged("RootItems");
        }

        /// <summary>
        /// Each get builds a new list: sounds first, then music, each in its collection's order.
        /// </summary>
        public List<Resource> RootItems {
            get { return ProjectManager.Instance.Sounds.Cast<Resource>().Concat(ProjectManager.Instance.Music).ToList(); }
        }

        public override void Remove(object item) {
            // Nothing is removed when no game is loaded or when the item is of neither type.
            if (ProjectManager.Instance.Game == null)
                return;
            if (item is SoundResource)
                ProjectManager.Instance.RemoveSound(item as SoundResource);
            else if (item is MusicResource)
                ProjectManager.Instance.RemoveMusic(item as MusicResource);
        }

        public override bool AddItem(String fileName) {
            return AddItems(new[] { fileName });
        }

        /// <summary>
        /// Audio files are handed to the project in one call; other files are skipped.
        /// </summary>
        public override bool AddItems(String[] files) {
            var sounds = files.Where(ProjectManager.FilenameIsAudioType).ToArray();
            // If no file passes the audio filter, RequestAddSound is not called and the result is
            // false; otherwise its result is returned.
            return sounds.Length > 0 && ProjectManager.Instance.RequestAddSound(sounds);
        }

        public override void Add() {
            if (ProjectManager.Instance.Game == null)
                return;
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Audio files|*.ogg;*.wav;*.caf;*.m4a;*.mp3;*.asf;*.wma";
            dlg.Title = "Choose your sound";
            dlg.Multiselect = true;
            // The result of AddItems is ignored here, and cancelling the dialog adds nothing.
            if (dlg.ShowDialog() == true)
                AddItems(dlg.FileNames);
        }
    }
}
