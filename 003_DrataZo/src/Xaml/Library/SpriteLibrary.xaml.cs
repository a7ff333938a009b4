/*
 * Code-behind for a sprite library page whose tree view shows image resources through a
 * SpriteLibraryViewModel. A new view model is created whenever the data context becomes a Game,
 * and the toolbar shares it. Toolbar buttons add or remove items. Dropped files go to the view
 * model, and double-clicking an image that exists on disk opens it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Resources;
using DrataZo.Xaml.CustomControls;
using DrataZo.Xaml.ViewModel.Library;

namespace DrataZo.Xaml.Library
{
	/// <summary>
	/// Interaction logic for SpriteLibrary.xaml
	/// </summary>
	public partial class SpriteLibrary : ReceiverPage
	{
		// Constructor
		public SpriteLibrary()
		{
			InitializeComponent();                       
			TreeViewSpriteLibrary.IsMultiItemDragEnabled = true;				
		}

		private void OnAddItem(object sender, RoutedEventArgs e)
		{
			// this method is better for the treeview - so it can add it to the selected folder
			TreeViewSpriteLibrary.AddItem();
			// The expand call refreshes the tree so its selection flags match the newly added
			// item.
			TreeViewSpriteLibrary.ExpandNodeAll(); // forces a refresh to update IsSelected and IsNodeSelected properties of the TreeView
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Only a Game data context creates a fresh view model; any other value leaves the
			// previous one in place.
			if (!(e.NewValue is Game)) return;
			TreeViewSpriteLibrary.DataContext = new SpriteLibraryViewModel();
			m_toolBar.DataContext = TreeViewSpriteLibrary.DataContext;
		}

		private void OnRemoveItem(object sender, RoutedEventArgs e)
		{						
			TreeViewSpriteLibrary.RemoveSelectedItems();
		}

		public override bool HandleReceive(object sender, object originalSource, IDataObject data, Point receivePosition, DragDropKeyStates keys)
		{
			var success = false;

			// Only Windows file drops are accepted; the result stays false if the tree has no
			// SpriteLibraryViewModel or if the view model rejects the files.
			if (data.GetDataPresent("FileDrop"))
			{
				var files = data.GetData("FileDrop") as String[];
				var vm = TreeViewSpriteLibrary.DataContext as SpriteLibraryViewModel;

				if (vm != null)
					success = vm.AddItems(files);
			}

			return success;
		}

		private void TreeViewMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{			
			var item = TreeViewSpriteLibrary.SelectedItem as ImageResource;

			if (item == null) return;
			if (File.Exists(item.FullPath))
			{	
				// Process.Start with a file path opens it in the program the shell associates with
				// that file type.
				Process.Start(item.FullPath);
			}
		}

		private void Validation_DragOver(object sender, DragEventArgs e)
		{
			// Drags that carry neither an ImageResource nor a file name are refused and marked
			// handled; any other drag keeps its default effects.
			if (!e.Data.GetDataPresent(typeof(ImageResource)) && !e.Data.GetDataPresent("FileNameW"))
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
			}
		}
	}
}
