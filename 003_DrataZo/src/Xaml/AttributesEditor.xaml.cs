/*
 * Edits the attributes of whichever game, scene or actor is the DataContext and lets an image be
 * dropped onto an actor. The add, remove and revert buttons pass their work to m_attributeGrid.
 * Its selection changes decide which of those buttons are enabled. A DataContext change shows or
 * hides the image row and the actor-tab overlay. Drops go to an external (shell file) or internal
 * (ImageResource) path, and both end by refreshing the grid's "image" binding.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Linq;
using DrataZo.Xaml.Controls;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects.Resources;

namespace DrataZo.Xaml
{
	public partial class AttributesEditor : UserControl, IDropReceiver
	{
	    public AttributesEditor()
	    {
	        InitializeComponent();
	    }

		/// <summary>
		/// Only OnDataContextChanged reads this, so changing it has no visible effect until the
		/// next DataContext change.
		/// </summary>
		public bool IsActorTab
		{
			get;
			set;
		}

	    void OnRemoveClick(object sender, RoutedEventArgs e)
	    {
	        m_attributeGrid.RemoveSelected();
	    }

	    void OnRevertClick(object sender, RoutedEventArgs e)
	    {
	        m_attributeGrid.RevertSelected();
	    }
		
		/// <summary>
		/// Collapses the image row for a game or scene and shows it again for anything else.
		/// </summary>
		void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue is Game || e.NewValue is Scene)
			{
				ImageRowDefinition.Height = new GridLength(0, GridUnitType.Pixel);
			}
			else
			{
				ImageRowDefinition.Height = GridLength.Auto;
			}
				// this handles replacement of the prompt, if necessary
			if (e.NewValue is Actor == false && IsActorTab == true)
			{
				Overlay.Visibility = System.Windows.Visibility.Visible;
				OverlayPrompt.Visibility = System.Windows.Visibility.Visible;
				BackstageButton.Visibility = System.Windows.Visibility.Collapsed;
			}
			else
			{
				Overlay.Visibility = System.Windows.Visibility.Collapsed;
				OverlayPrompt.Visibility = System.Windows.Visibility.Collapsed;
				BackstageButton.Visibility = System.Windows.Visibility.Visible;
			}
		}

	    void OnSelectionChanged(object sender, RoutedEventArgs e)
	    {
	        // The handler expects to be wired to an AttributeGrid. When nothing is selected,
	        // selectedItem is null and both helpers disable their buttons.
	        AttributeGrid grid = sender as AttributeGrid;
	        AttributeGridItem selectedItem = grid.SelectedItem;
			UpdateRevertButton(selectedItem);
	        UpdateRemoveButton(selectedItem);
	    }

	    void UpdateRevertButton(AttributeGridItem item)
	    {
			// Revert only applies to an attribute that overrides an existing prototype attribute:
			// one with a prototype that it is not currently using.
			if (item != null && item.UsesPrototype == false && item.PrototypeAttribute != null)
			{
	            m_revertButton.IsEnabled = true;
	        }
	        else
	        {
	            m_revertButton.IsEnabled = false;
	        }
	    }

	    void UpdateRemoveButton(AttributeGridItem item)
	    {
	        // Remove is enabled only for a named, top-level, non-list custom attribute with no
	        // prototype counterpart; a child row (ParentGridItem set) or an inherited attribute
	        // stays disabled.
	        if (item != null && item.PrototypeAttribute == null && item.SourceAttribute != null && item.ParentGridItem == null && (item.SourceAttribute is AttributeList) == false && item.SourceAttribute.Name != null)
	        {
	            m_removeButton.IsEnabled = true;
	        }
	        else
	        {
	            m_removeButton.IsEnabled = false;
	        }
	    }

	    void OnAddClick(object sender, RoutedEventArgs e)
	    {
	        // The menu opens against the whole editor, and its items call the OnAdd* handlers
	        // below.
	        m_attributeMenu.PlacementTarget = this;
	        m_attributeMenu.IsOpen = true;
	    }

	    void OnAddBoolean(object sender, RoutedEventArgs e)
	    {
	        // Each add handler names only the attribute type; the grid creates and inserts the new
	        // attribute.
	        m_attributeGrid.AddCustomAttribute<BooleanAttribute>();
	    }

	    void OnAddText(object sender, RoutedEventArgs e)
	    {
	        m_attributeGrid.AddCustomAttribute<TextAttribute>();
	    }

	    void OnAddInteger(object sender, RoutedEventArgs e)
	    {
	        m_attributeGrid.AddCustomAttribute<IntegerAttribute>();
	    }

		void OnAddEnum(object sender, RoutedEventArgs e)
		{
			m_attributeGrid.AddCustomAttribute<EnumerationAttribute>();
		}

	    void OnAddReal(object sender, RoutedEventArgs e)
	    {
	        m_attributeGrid.AddCustomAttribute<RealAttribute>();
	    }

	    void OnAddAngle(object sender, RoutedEventArgs e)
	    {
	        m_attributeGrid.AddCustomAttribute<AngleAttribute>();
	    }

	    void OnAddIndex(object sender, RoutedEventArgs e)
	    {
	        m_attributeGrid.AddCustomAttribute<IndexAttribute>();
	    }

	    public void UpdateAttributeBindings(string bindingProperty)
	    {
	        // Callers pass the attribute name to refresh, as the drop handlers do with "image".
	        m_attributeGrid.UpdateAttributeBindings(bindingProperty);
	    }

		// The tab view binds DataContext; SetCurrentValue shows the object and keeps the binding.
		void OnActorClick(object sender, RoutedEventArgs e)
		{
			// With no selected actor the DataContext is left as it was.
			if (VectorFrame.Selected != null)
				this.SetCurrentValue(DataContextProperty, VectorFrame.Selected.ActorData);
		}

		void OnSceneClick(object sender, RoutedEventArgs e)
		{
			this.SetCurrentValue(DataContextProperty, MainPage.Instance.CurrentScene);
		}
		
		void OnGameClick(object sender, RoutedEventArgs e)
		{
			this.SetCurrentValue(DataContextProperty, ProjectManager.Instance.Game);
		}

		public void IDropReceiver_Drop(object sender, DragEventArgs e)
		{
			// Clear the highlight that Validation_DragOver set before routing the drop.
			ImageDragBorder.Background = System.Windows.Media.Brushes.Black;
			// Shell file drags carry "FileNameW" or "FileDrop"; any other payload is treated as
			// data dragged from inside the application.
			if (e.Data.GetDataPresent("FileNameW")
				|| e.Data.GetDataPresent("FileDrop"))
				{
					ReceiveExternalDrop(e.Data);
					e.Handled = true;
					return;
				}
				else
				{
					ReceiveInternalDrop(e.Data);
				e.Handled = true;
				return;
				}
		
		}

		public void ReceiveExternalDrop(IDataObject data)
		{
			// Only the first dropped file is used, and a non-actor DataContext ignores the drop.
			if (data.GetDataPresent("FileDrop") && this.DataContext is Actor)
			{
				var fileArray = data.GetData("FileDrop") as string[];
				var filename = fileArray[0];

				// A non-image file, or a null result from RequestAddImage, leaves the actor's
				// image unchanged.
				if (ProjectManager.FilenameIsImageType(filename))
				{
					ImageResource image = ProjectManager.Instance.RequestAddImage(filename);
					if (image != null)
					{
						(this.DataContext as Actor).SetImage(image);
						this.m_attributeGrid.UpdateAttributeBindings("image");
					}
				}
			}
			// EndDrag runs on this external path whether or not an image was applied.
			MainPage.Instance.EndDrag();
		}

		public void ReceiveInternalDrop(IDataObject data)
		{
			if (this.DataContext is Actor)
			{
				// Two internal payloads are accepted: a single ImageResource, or a collection of
				// tree items whose DataContext may be an image.
				if (data.GetDataPresent(typeof(ImageResource)))
				{
					ImageResource image = data.GetData(typeof(ImageResource)) as ImageResource;
					if (image != null)
					{
						(this.DataContext as Actor).SetImage(image);
						this.m_attributeGrid.UpdateAttributeBindings("image");
					}
				}
				else if (data.GetDataPresent(typeof(ObservableCollection<TreeViewItem>)))
				{
					ObservableCollection<TreeViewItem> items = data.GetData(typeof(ObservableCollection<TreeViewItem>)) as ObservableCollection<TreeViewItem>;

					// The first item holding an image wins; for example, dropping [folder, imageA,
					// imageB] sets imageA and stops.
					for (int i = 0; i < items.Count; i++)
					{
						ImageResource image = items.ElementAt(i).DataContext as ImageResource;
						if (image != null)
						{
							(this.DataContext as Actor).SetImage(image);
							this.m_attributeGrid.UpdateAttributeBindings("image");
							break;
						}
					}
				}

			}
		}

		void Validation_DragOver(object sender, DragEventArgs e)
		{
			if (this.DataContext is Actor)
			{
				// Accept only when the target is an actor and the payload is an image resource or
				// a shell file name, and highlight the border. Anything else gets
				// DragDropEffects.None.
				if (e.Data.GetDataPresent(typeof(ImageResource))
					|| e.Data.GetDataPresent("FileNameW"))
				{
					e.Effects = DragDropEffects.All;
					e.Handled = true;
					ImageDragBorder.Background =  new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF37C1F1"));
					return;
				}
			}
			e.Effects = DragDropEffects.None;
			e.Handled = true;
		}

		void BackstageButton_Click(object sender, RoutedEventArgs e)
		{
			MainPage.Instance.ToggleBackstageVisibility();
		}

		void Border_PreviewDragLeave(object sender, DragEventArgs e)
		{
			// Put the border back to black when the drag leaves without dropping.
			ImageDragBorder.Background = System.Windows.Media.Brushes.Black;
		}
	}
}
