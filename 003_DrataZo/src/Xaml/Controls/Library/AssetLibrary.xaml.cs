/*
 * Shows the project's assets (images, sounds, music and fonts) in a list view and a tile view, and
 * lets the user add files from an open-file dialog or by dropping them from the shell, remove
 * selected assets, and drag selected assets out to other controls. The active view is chosen fresh
 * each time from ListModeButton. Dragging is shared across three handlers through the m_ fields:
 * mouse down records the start point and takes a snapshot of the selection, mouse move starts the
 * drag once the pointer passes the threshold, and mouse up disarms it. Adding and removing go
 * through ProjectManager.Instance.
 */
using DrataZo.GameObjects;
using DrataZo.GameObjects.Resources;
using DrataZo.Undo;
using DrataZo.Utility;
using DrataZo.Xaml.Adorners;
using Ionic.Zip;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Diagnostics;
using Newtonsoft.Json.Linq;

namespace DrataZo.Xaml.Controls.Library
{
	/// <summary>
	/// Interaction logic for AssetLibrary.xaml
	/// </summary>
	public partial class AssetLibrary : DrataZo.Xaml.CustomControls.ReceiverUserControl
	{
		/// <summary>
		/// Attached flag set on CallToActionButton while a file drag hovers over the control; it is
		/// cleared on drag leave and again at the start of every receive.
		/// </summary>
		public static readonly DependencyProperty IsValidDragOverProperty =
			DependencyProperty.RegisterAttached("IsValidDragOver", typeof(bool), typeof(AssetLibrary), new UIPropertyMetadata(false));

		/// <summary>
		/// Attached flag on an item that was pressed while it already belonged to a
		/// multi-selection; the mouse-up handler reads it to apply the selection change that mouse
		/// down held back.
		/// </summary>
		public static readonly DependencyProperty MouseWasDownAndSelectedProperty =
			DependencyProperty.RegisterAttached("MouseWasDownAndSelected", typeof(bool), typeof(AssetLibrary), new UIPropertyMetadata(false));

		/// <summary>
		/// Straight-line distance the pointer must move from m_start before a drag begins; moving 6
		/// across and 8 down gives exactly 10, which is not greater, so no drag starts yet.
		/// </summary>
		private const double m_Threshold = 10.0;
		/// <summary>
		/// Pointer position at mouse down, read relative to this control, from which the drag
		/// distance is measured.
		/// </summary>
		private Point m_start;
		/// <summary>
		/// Armed on mouse down; cleared on mouse up or once the drag starts, so each press starts
		/// at most one drag.
		/// </summary>
		private bool m_dragging;
		/// <summary>
		/// The pressed item, which acts as the drag source and hosts the feedback handler for the
		/// length of the drag.
		/// </summary>
		private ListBoxItem m_dragSource;
		/// <summary>
		/// Selection snapshot to carry: a List&lt;Resource&gt; when several items are selected,
		/// otherwise the single SelectedItem.
		/// </summary>
		private object m_dragData;

		public AssetLibrary()
		{
			this.InitializeComponent();
		}

		#region Bindings

		public static bool GetIsValidDragOver(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsValidDragOverProperty);
		}

		public static void SetIsValidDragOver(DependencyObject obj, bool value)
		{
			obj.SetValue(IsValidDragOverProperty, value);
		}

		public static bool GetMouseWasDownAndSelected(DependencyObject obj)
		{
			return (bool)obj.GetValue(MouseWasDownAndSelectedProperty);
		}

		public static void SetMouseWasDownAndSelected(DependencyObject obj, bool value)
		{
			obj.SetValue(MouseWasDownAndSelectedProperty, value);
		}

		#endregion

		#region Events

		/// <summary>
		/// Only a Game context binds the three views, and they bind to the project-wide asset
		/// collection rather than to the Game itself; any other value, null included, unbinds them.
		/// </summary>
		private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (e.NewValue is Game)
			{
				MediaListView.DataContext = ProjectManager.Instance.Assets;
				MediaTileView.DataContext = ProjectManager.Instance.Assets;
				CallToActionGrid.DataContext = ProjectManager.Instance.Assets;
			}
			else
			{
				MediaListView.DataContext = null;
				MediaTileView.DataContext = null;
				CallToActionGrid.DataContext = null;
			}
		}

		#endregion

		#region Methods
		/// <summary>
		/// Reports success as a non-null resource returned by the project manager; HandleReceive
		/// uses this result.
		/// </summary>
		private bool AddImageFile(string fileName)
		{
			var imageResource = ProjectManager.Instance.RequestAddImage(fileName);

			return imageResource != null;
		}

		private bool AddFontFile(string fileName)
		{
			var fontResource = ProjectManager.Instance.RequestAddFont(fileName);

			return fontResource != null;
		}
		#endregion
		#region Click Events

		/// <summary>
		/// Opens the store page through the project manager.
		/// </summary>
		private void ShopButton_Click(object sender, RoutedEventArgs e)
		{
			ProjectManager.Instance.OpenURL("http://marketplace.example/");
		}

		/// <summary>
		/// Does nothing unless a project is loaded. Images and fonts are added one file at a time,
		/// while audio files are collected and added together in one call after the loop. An
		/// unsupported file shows a message, and the loop then goes on with the rest.
		/// </summary>
		private void AddButton_Click(object sender, RoutedEventArgs e)
		{
			if (ProjectManager.Instance.IsProjectLoaded)
			{
				var dlg = new OpenFileDialog();
				dlg.FileName = "Media"; // Default file name
				dlg.DefaultExt = ".png"; // Default file extension
				dlg.Filter = "Image Files|*.png;*.jpg;*.jpeg;*.gif;*.tiff;*.wdp;*.bmp" +
					"|Mobile Audio Files|*.ogg;*.m4a" +
					"|Windows Vista Audio Files|*.ogg;*.wav;*.asf;*.wma;*.mp3" +
					"|Windows 7+ Audio Files|*.ogg;*.wav;*.asf;*.wma;*.mp3;*.m4a" +
					"|Mac Audio Files|*.ogg;*.caf;*.m4a" +
					"|Font Files|*.fon;*.otf;*.ttc;*.ttf" +
					"|All Media Files|*.png;*.jpg;*.jpeg;*.gif;*.tiff;*.wdp;*.bmp;*.ogg;*.wav;*.asf;*.wma;*.mp3;*.m4a;*.fon;*.otf;*.ttc;*.ttf"; // Filter files by extension
				dlg.Title = "Select Media";
				dlg.Multiselect = true;


				// Show open file dialog box
				bool? result = dlg.ShowDialog();

				var sounds = new List<string>();
				// Process open file dialog box results
				if (result == true)
				{
					// Every addition, including the batched sound call, happens inside the scope
					// returned by UndoManager.IgnoreChanges, which is disposed once the batch is
					// done.
					using (UndoManager.IgnoreChanges())
					{
						for (int i = 0; i < dlg.FileNames.Length; i++)
						{
							if (ProjectManager.FilenameIsImageType(dlg.FileNames[i]))
							{
								ProjectManager.Instance.RequestAddImage(dlg.FileNames[i]);
							}
							else if (ProjectManager.FilenameIsAudioType(dlg.FileNames[i]))
							{
								sounds.Add(dlg.FileNames[i]);
							}
							else if (ProjectManager.FilenameIsFontType(dlg.FileNames[i]))
							{
								ProjectManager.Instance.RequestAddFont(dlg.FileNames[i]);
							}
							else
							{
								System.Windows.MessageBox.Show(UtilityMethods.ToLocalizedString("Unsupported file type"),
									UtilityMethods.ToLocalizedString("Error"),
									MessageBoxButton.OK, MessageBoxImage.Exclamation);
							}
						}

						if (sounds.Count > 0)
						{
							ProjectManager.Instance.RequestAddSound(sounds.ToArray());
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the hover highlight first, so it is reset even when the drop holds no files. Each
		/// image or font result overwrites success, and the sound result is then OR-ed in. So
		/// dropping a.png (added) and then b.ttf (rejected) with no audio returns false. Files of
		/// other types are skipped without a message.
		/// </summary>
		public override bool HandleReceive(object sender, object originalSource, IDataObject data, Point receivePosition, DragDropKeyStates keys = DragDropKeyStates.None)
		{
			SetIsValidDragOver(CallToActionButton, false);
			bool success = false;
			if (data.GetDataPresent(System.Windows.DataFormats.FileDrop))
			{
				// The literal "FileDrop" is the same format name as DataFormats.FileDrop tested
				// above.
				string[] filenames = data.GetData("FileDrop") as string[];
				List<string> mediaFiles = new List<string>();
				foreach (string filename in filenames)
				{
					if (ProjectManager.FilenameIsImageType(filename))
					{
						success = AddImageFile(filename);
					}
					else if (ProjectManager.FilenameIsFontType(filename))
					{
                        success = AddFontFile(filename);
					}
					else if (ProjectManager.FilenameIsAudioType(filename))
					{
						mediaFiles.Add(filename);
					}
				}
				if (mediaFiles.Count > 0)
				{
					success |= ProjectManager.Instance.RequestAddSound(mediaFiles.ToArray());
				}
			}
			return success;
		}

		/// <summary>
		/// Only file drops light the call-to-action button and allow every effect; other data is
		/// left unhandled for default processing.
		/// </summary>
		private void ReceiverUserControl_PreviewDragOver(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
			{
				SetIsValidDragOver(CallToActionButton, true);
				e.Effects = System.Windows.DragDropEffects.All;
				e.Handled = true;
			}
		}

		private void CallToActionGrid_PreviewDragLeave(object sender, DragEventArgs e)
		{
			SetIsValidDragOver(CallToActionButton, false);
		}

		/// <summary>
		/// Removes only the single SelectedItem of the active view, even when several items are
		/// selected. A null or unmatched item falls through every branch, so nothing is removed.
		/// </summary>
		private void RemoveButton_Click(object sender, RoutedEventArgs e)
		{
			ListBox target;
			using (UndoManager.IgnoreChanges())
			{
				target = (ListModeButton.IsChecked == true) ? MediaListView : MediaTileView;
				if (ProjectManager.Instance.IsProjectLoaded)
				{
					Resource item = target.SelectedItem as Resource;
					if (item is ImageResource)
					{
						ImageResource res = item as ImageResource;
						ProjectManager.Instance.RemoveImage(res);
					}
					else if (item is FontResource)
					{
						var font = item as FontResource;
						ProjectManager.Instance.RemoveFont(font);
					}
					else if (item is MusicResource)
					{
						MusicResource res = item as MusicResource;
						ProjectManager.Instance.RemoveMusic(res);
					}
					else if (item is SoundResource)
					{
						SoundResource res = item as SoundResource;
						ProjectManager.Instance.RemoveSound(res);
					}
				}
			}
		}
		#endregion
		#region Drag and Drop Events

		/// <summary>
		/// A press inside a ToggleButton within the item is left alone so that the button still
		/// works. Otherwise the mouse is captured so that move and up events reach this item.
		/// </summary>
		private void MediaListBoxItem_PreviewMouseDown(object sender, MouseEventArgs e)
		{
			ToggleButton visParent = UtilityMethods.GetVisualParent<ToggleButton>(e.OriginalSource);
			if (visParent != null)
			{
				e.Handled = false;
				return;
			}
			ListBox target = (ListModeButton.IsChecked == true) ? MediaListView : MediaTileView;
			ListBoxItem listBoxItem = sender as ListBoxItem;
			Mouse.Capture(listBoxItem);

			// Pressing an item that is already part of a multi-selection is marked handled so the
			// ListBox does not collapse the selection to this one item; mouse up then applies the
			// deferred change.
			if (target.SelectedItems.Count > 1 && target.SelectedItems.Contains((sender as ListBoxItem).DataContext))
			{
				e.Handled = true;
				SetMouseWasDownAndSelected(listBoxItem, true);
			}
			m_dragSource = sender as ListBoxItem;
			m_dragging = true;
			m_start = CorrectMouseMethods.CorrectGetPosition(this);

			// The selection snapshot is queued at Background priority so that it runs after the
			// ListBox has processed the click and updated SelectedItems.
			this.Dispatcher.BeginInvoke(
				new Action(() =>
				{
					// Any item whose container has been generated is reselected so the highlight
					// stays on every dragged item.
					if (target.SelectedItems.Count > 1)
					{
						List<Resource> list = new List<Resource>();
						foreach (object item in target.SelectedItems)
						{
							list.Add(item as Resource);
							if (target.ItemContainerGenerator.ContainerFromItem(item) is ListBoxItem)
							{
								(target.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem).IsSelected = true;
							}
						}
						m_dragData = list;
					}
					else
					{
						m_dragData = target.SelectedItem;
					}
				}),
				System.Windows.Threading.DispatcherPriority.Background, null);
		}

		/// <summary>
		/// Disarms the drag. If mouse down held back the selection change, it is applied now: with
		/// Ctrl held the item is removed from the selection, otherwise the selection collapses to
		/// this item alone. Mouse capture is always released at the end.
		/// </summary>
		private void MediaListBoxItem_PreviewMouseUp(object sender, MouseEventArgs e)
		{
			ToggleButton visParent = UtilityMethods.GetVisualParent<ToggleButton>(e.OriginalSource);
			if (visParent != null)
			{
				e.Handled = false;
				return;
			}
			m_dragging = false;
			m_dragData = null;
			ListBoxItem listBoxItem = sender as ListBoxItem;
			if (GetMouseWasDownAndSelected(listBoxItem))
			{
				SetMouseWasDownAndSelected(listBoxItem, false);
				ListBox target = (ListModeButton.IsChecked == true) ? MediaListView : MediaTileView;
				if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
				{
					target.SelectedItems.Remove(listBoxItem.DataContext);
				}
				else
				{
					target.SelectedItems.Clear();
					target.SelectedItems.Add(listBoxItem.DataContext);
				}
			}
			Mouse.Capture(null);

		}

		/// <summary>
		/// No drag starts while a TextBox (that exact type, not subclasses) has keyboard focus.
		/// While armed, each move reselects the items of a multi-item snapshot in the active view
		/// before checking the distance.
		/// </summary>
		private void MediaListBoxItem_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (Keyboard.FocusedElement != null)
			{
				if ((Keyboard.FocusedElement.GetType()
					== typeof(System.Windows.Controls.TextBox))) return;
			}

			if (m_dragging)
			{
				if (m_dragData is List<Resource>)
				{
					if (ListModeButton.IsChecked == true)
					{
						foreach (Resource item in (m_dragData as List<Resource>))
						{
							if (MediaListView.ItemContainerGenerator.ContainerFromItem(item) is ListBoxItem)
							{
								(MediaListView.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem).IsSelected = true;
							}
						}
					}
					else if (TileModeButton.IsChecked == true)
					{
						foreach (Resource item in (m_dragData as List<Resource>))
						{
							if (MediaTileView.ItemContainerGenerator.ContainerFromItem(item) is ListBoxItem)
							{
								(MediaTileView.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem).IsSelected = true;
							}
						}
					}
				}


				Point position = CorrectMouseMethods.CorrectGetPosition(this);

				// Euclidean distance from the press point: a start of (0,0) and a current point of
				// (9,5) gives about 10.3, which is over the threshold, so the drag begins.
				if (Math.Sqrt(Math.Pow(position.X - m_start.X, 2) + Math.Pow(position.Y - m_start.Y, 2)) > m_Threshold)
				{
					m_dragging = false;
					BeginDrag();
				}
			}
		}

		/// <summary>
		/// Shows an AdornerWindow bound to the drag data, and the GiveFeedback handler moves it
		/// with the pointer for the length of the drag. DoDragDrop blocks until the drop ends.
		/// Because exceptions are only logged, the handler is always removed and the adorner
		/// detached afterwards.
		/// </summary>
		private void BeginDrag()
		{
			// m_dragData is also null when nothing was selected at snapshot time, or when the
			// Background snapshot has not run yet.
			if (m_dragData == null) return;//you can never be too safe
			var adorner = new AdornerWindow()
			{
				DataContext = m_dragData
			};
			adorner.Show();
			var compositionTarget = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget;
			System.Windows.Media.Matrix m = compositionTarget.TransformToDevice;
			// TransformToDevice's scale times 96 gives the screen DPI. The handler multiplies the
			// pointer position by 96/dpi, so at 150% scaling (M11 = 1.5, dpix = 144) an X of 300
			// becomes 200.
			double dpix = (m.M11 * 96);
			double dpiy = (m.M22 * 96);
			GiveFeedbackEventHandler giveFeedback = (object x, GiveFeedbackEventArgs y) =>
			{
				Point position = CorrectMouseMethods.CorrectGetPosition();
				adorner.SetPosition(position.X * (96 / dpix), position.Y * (96 / dpiy));
			};
			DragDrop.AddGiveFeedbackHandler(m_dragSource, giveFeedback);
			try
			{
				DragDrop.DoDragDrop(m_dragSource, m_dragData, DragDropEffects.All);
			}
			catch (Exception ex)
			{
				System.Console.WriteLine("DragDrop exception: {0}", ex);
			}
			DragDrop.RemoveGiveFeedbackHandler(m_dragSource, giveFeedback);
			adorner.Detach();
		}

        #endregion

        /// <summary>
        /// On Delete, removes every selected resource directly from its typed collection in Assets.
        /// The UndoManager transaction is opened for any key, not only Delete. Sound is tested
        /// before Music here, while RemoveButton_Click tests Music first.
        /// </summary>
        private void MediaListBoxItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            using (DrataZo.Undo.UndoManager.BeginTransaction())
            {
                if (e.Key == Key.Delete)
                {
                    // Need to create a temp list because the list's selected objects are altered as objects get removed.
                    List<DrataZo.GameObjects.Resources.Resource> toRemove = new List<DrataZo.GameObjects.Resources.Resource>();
                    // The snapshot is taken from whichever view ListModeButton marks as active.
                    ListBox target = (ListModeButton.IsChecked == true) ? MediaListView : MediaTileView;
                    foreach (var item in target.SelectedItems)
                    {
                        toRemove.Add(item as DrataZo.GameObjects.Resources.Resource);
                    }

                    foreach (var item in toRemove)
                    {
                        if (item is DrataZo.GameObjects.Resources.ImageResource)
                        {
                            ProjectManager.Instance.Assets.Images.Remove(item as DrataZo.GameObjects.Resources.ImageResource);
                        }
                        else if (item is DrataZo.GameObjects.Resources.SoundResource)
                        {
                            ProjectManager.Instance.Assets.Sounds.Remove(item as DrataZo.GameObjects.Resources.SoundResource);
                        }
                        else if (item is DrataZo.GameObjects.Resources.MusicResource)
                        {
                            ProjectManager.Instance.Assets.Music.Remove(item as DrataZo.GameObjects.Resources.MusicResource);
                        }
                        else if (item is DrataZo.GameObjects.Resources.FontResource)
                        {
                            ProjectManager.Instance.Assets.Fonts.Remove(item as DrataZo.GameObjects.Resources.FontResource);
                        }
                    }
                }
            }
        }
    }
}
