/*
 * Sprite library view model: it builds one tag view model per sprite tag category from the shared
 * ProjectManager, and passes remove, reorder and add requests from the library view to the
 * manager's image collection. After these requests it raises a change notice for "ImageTags" so
 * bound views can refresh.
 */
using DrataZo.GameObjects.Resources;
using DrataZo.Utility;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
namespace DrataZo.Xaml.ViewModel.Library {
    public class SpriteLibraryViewModel : CategoryViewModel {
        public SpriteLibraryViewModel() {
            // Categories are read only once, here; m_tags is never reassigned afterwards.
            String[] spriteTagCategories = ProjectManager.Instance.GetAllSpriteTagCategories().ToArray();
            this.m_tags = new ObservableCollection<SpriteTagViewModel>(from currentTag in spriteTagCategories select new SpriteTagViewModel(currentTag));
        }
        public ObservableCollection<SpriteTagViewModel> RootItems { get { return m_tags; } }
        public override void Remove(object item) {
            // There is no game open.
            if (ProjectManager.Instance.Game == null)
                return;
            // Tag nodes are not removed; only other items are treated as images.
            if (!(item is SpriteTagViewModel)) {
                ImageResource imageResource = item as ImageResource;
                ProjectManager.Instance.Images.Remove(imageResource);
            }
            // Raised even when nothing was removed, such as for a tag node.
            OnPropertyChanged("ImageTags");
        }
        public override void MoveItem(object source, object target) {
            ImageResource imageSource = source as ImageResource;
            ImageResource imageTarget = target as ImageResource;
            // Reordering needs both ends to be images; dropping onto a tag does nothing and raises
            // no notice.
            if (imageSource != null && imageTarget != null) {
                ProjectManager.Instance.Images.Move(imageSource, imageTarget);
                OnPropertyChanged("ImageTags");
            }
        }
        public override bool AddItem(String fileName) {
            bool success = false;
            // Make sure it's an image type.
            if (ProjectManager.FilenameIsImageType(fileName)) {
                // A null result counts as failure, so success needs both an image extension and a
                // returned image.
                ImageResource image = ProjectManager.Instance.RequestAddImage(fileName);
                if (image != null) {
                    OnPropertyChanged("ImageTags");
                    success = true;
                }
            }
            return success;
        }
        public override bool AddItems(String[] files) {
            bool success = false;
            // Every file is tried even after a failure; three files with one valid image return
            // true.
            foreach (String file in files) {
                if (AddItem(file))
                    success = true;
            }
            return success;
        }
        public override void Add() {
            // There's no game open, so we just return;
            if (ProjectManager.Instance.Game == null) {
                return;
            }
            // Show the open file dialog.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.FileName = "Image file";
            dlg.DefaultExt = ".png";
            dlg.Filter = "Image files (.png;.jpg;.jpeg;.gif;.tiff;.wdp;.bmp;)|*.png;*.jpg;*.jpeg;*.gif;*.tiff;*.wdp;*.bmp;";
            dlg.Title = "Choose your Image";
            dlg.Multiselect = true;
            // Files picked here skip the extension check, and the results of RequestAddImage are
            // ignored.
            if (dlg.ShowDialog() == true) {
                for (int i = 0; i < dlg.FileNames.Length; ++i)
                    ProjectManager.Instance.RequestAddImage(dlg.FileNames[i]);
            }
            OnPropertyChanged("ImageTags");
        }
        private ObservableCollection<SpriteTagViewModel> m_tags;
    }
}
