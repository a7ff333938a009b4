using System.Collections.ObjectModel;
using System.Collections.Specialized;
using DrataZo.GameObjects.Resources;
using DrataZo.Utility;

namespace DrataZo.Xaml.ViewModel.Library {
    /// <summary>
    /// Category node listing the images under one tag; Name is the tag it was built with. The
    /// localized "All" tag mirrors the project's image list; images carry no other tags, so any
    /// other tag stays empty.
    /// </summary>
    public class SpriteTagViewModel : CategoryViewModel {
        private readonly string m_tag;
        private readonly ObservableCollection<ImageResource> m_children = new ObservableCollection<ImageResource>();

        public SpriteTagViewModel(string tag) {
            m_tag = tag;
            if (IsAll) {
                foreach (var image in ProjectManager.Instance.Images) {
                    m_children.Add(image);
                }
                ProjectManager.Instance.Images.CollectionChanged += ImagesOnCollectionChanged;
            }
        }

        public ObservableCollection<ImageResource> Children {
            get { return m_children; }
        }

        public string Name {
            get { return m_tag; }
        }

        private bool IsAll {
            get { return m_tag == UtilityMethods.ToLocalizedString("All"); }
        }

        /// <summary>
        /// Mirrors each change of the project image list into Children.
        /// </summary>
        private void ImagesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs) {
            switch (eventArgs.Action) {
                case NotifyCollectionChangedAction.Remove:
                    foreach (object item in eventArgs.OldItems) {
                        m_children.Remove(item as ImageResource);
                    }
                    break;
                case NotifyCollectionChangedAction.Add:
                    int index = eventArgs.NewStartingIndex;
                    foreach (object item in eventArgs.NewItems) {
                        m_children.Insert(index < 0 ? m_children.Count : index++, item as ImageResource);
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    m_children.Move(eventArgs.OldStartingIndex, eventArgs.NewStartingIndex);
                    break;
                default:
                    m_children.Clear();
                    foreach (var image in ProjectManager.Instance.Images) {
                        m_children.Add(image);
                    }
                    break;
            }
            OnPropertyChanged("Children");
        }
    }
}
