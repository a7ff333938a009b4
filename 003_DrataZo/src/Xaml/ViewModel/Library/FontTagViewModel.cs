/*
 * View model for one font tag in the library. The localized "All" tag keeps its own copy of the
 * project's fonts and applies each change to that list to the copy in the same way. For Add,
 * Remove and Move, the copy stays in the same order as the source, which lets Move reuse the
 * source's indices. After each change notification it raises a Children change. Name returns the
 * tag itself.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using DrataZo.GameObjects.Resources;
using DrataZo.Utility;

namespace DrataZo.Xaml.ViewModel.Library {
    public class FontTagViewModel : CategoryViewModel {
        private readonly string m_tag;
        private readonly CategoryViewModel m_parent;

        private ObservableCollection<FontResource> m_children;

        public FontTagViewModel(string tag)
            : this(tag, null) {
        }

        /// <summary>
        /// The public constructor passes a null parent.
        /// </summary>
        private FontTagViewModel(string tag, CategoryViewModel parent) {
            m_parent = parent;
            m_tag = tag;
            // Only the localized "All" tag gets a copy of the project's font list, and follows its
            // changes; for any other tag Children stays null.
            if (tag == UtilityMethods.ToLocalizedString("All")) {
                m_children = new ObservableCollection<FontResource>(ProjectManager.Instance.Fonts);
                ProjectManager.Instance.Fonts.CollectionChanged += FontsOnCollectionChanged;
            }
        }

        public ObservableCollection<FontResource> Children {
            get { return m_children; }
        }

        public string Name {
            get { return m_tag; }
        }

        private void FontsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs) {
            switch (eventArgs.Action) {
                case NotifyCollectionChangedAction.Remove:
                    foreach (object item in eventArgs.OldItems) {
                        m_children.Remove(item as FontResource);
                    }
                    break;
                case NotifyCollectionChangedAction.Add:
                    foreach (object item in eventArgs.NewItems) {
                        m_children.Add(item as FontResource);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset empties the copy instead of reloading it from
                    // ProjectManager.Instance.Fonts.
                    m_children.Clear();
                    break;
                case NotifyCollectionChangedAction.Move:
                    m_children.Move(eventArgs.OldStartingIndex, eventArgs.NewStartingIndex);
                    break;
            }
            // Raised once per notification, whichever action it carried.
            OnPropertyChanged("Children");
        }
    }
}
