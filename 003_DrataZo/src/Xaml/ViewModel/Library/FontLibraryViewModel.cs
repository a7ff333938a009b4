/*
 * Shows the project's fonts grouped under tag categories and passes add, remove and reorder
 * requests to the shared ProjectManager. The tag list is built from the categories known at
 * construction. Each method that changes fonts then raises a "FontTags" change notification so
 * bound views refresh.
 */
using DrataZo.GameObjects.Resources;
using DrataZo.Utility;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
namespace DrataZo.Xaml.ViewModel.Library
{
	public class FontLibraryViewModel : CategoryViewModel
	{
		private ObservableCollection<FontTagViewModel> m_tags;
		public ObservableCollection<FontTagViewModel> RootItems
		{
			get
			{
				return this.m_tags;
			}
		}
		public FontLibraryViewModel()
		{
			// The category names are copied once, and each is wrapped in its own FontTagViewModel.
			this.m_tags = new ObservableCollection<FontTagViewModel>((from currentTag in ProjectManager.Instance.GetAllFontTagCategories().ToArray<string>()
			select new FontTagViewModel(currentTag)).ToList<FontTagViewModel>());
		}
		public override void Remove(object item)
		{
			if (ProjectManager.Instance.Game == null)
			{
				return;
			}
			FontTagViewModel fontTagViewModel = item as FontTagViewModel;
			// Only non-tag items are removed, so selecting a tag deletes nothing but still raises
			// the notification.
			if (fontTagViewModel == null)
			{
				FontResource font = item as FontResource;
				ProjectManager.Instance.Fonts.Remove(font);
			}
			this.OnPropertyChanged("FontTags");
		}
		public override void MoveItem(object source, object target)
		{
			FontResource font = source as FontResource;
			FontResource resource = target as FontResource;
			// Both ends must be fonts; dropping onto a tag or empty space does nothing and raises
			// no notification.
			if (font != null && resource != null)
			{
				ProjectManager.Instance.Fonts.Move(font, resource);
				this.OnPropertyChanged("FontTags");
			}
		}
		
		public override bool AddItem(string fileName)
		{
			bool flag = false;
			// Files without a font extension are rejected before the project is touched.
			if (ProjectManager.FilenameIsFontType(fileName))
			{
				FontResource fontResource = ProjectManager.Instance.RequestAddFont(fileName);
				if (fontResource != null)
				{
					this.OnPropertyChanged("FontTags");
					flag = true;
				}
			}
			return flag;
		}
		public override bool AddItems(string[] files)
		{
			bool flag = false;
			// Returns true if at least one file was added, so ["a.ttf", "b.txt"] gives true.
			for (int i = 0; i < files.Length; i++)
			{
				string fileName = files[i];
				if (this.AddItem(fileName))
				{
					flag = true;
				}
			}
			return flag;
		}
		public override void Add()
		{
			if (ProjectManager.Instance.Game != null)
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.FileName = "Font file";
				openFileDialog.DefaultExt = ".ttf";
				openFileDialog.Filter = "Font files (.fon;.otf;.ttc;.ttf)|*.fon;*.otf;*.ttc;*.ttf";
				openFileDialog.Title = "Choose your font";
				openFileDialog.Multiselect = true;
				bool? flag = openFileDialog.ShowDialog();
				
				// Cancelling skips adding, but the notification below still fires, and each
				// RequestAddFont result is ignored.
				if (flag.GetValueOrDefault() && flag.HasValue)
				{
					
					for (int i = 0; i < openFileDialog.FileNames.Length; i++)
					{
						
						ProjectManager.Instance.RequestAddFont(openFileDialog.FileNames[i]);
					}
				}
				
				this.OnPropertyChanged("FontTags");
			}
		}
	}
}
