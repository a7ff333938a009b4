using DrataZo.GameObjects;
using DrataZo.Utility;
using DrataZo.Xaml.Adorners;
using DrataZo.Xaml.CustomControls;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DrataZo.Xaml.Controls.Library
{
	/// <summary>
	/// Interaction logic for SceneNavigation.xaml
	/// </summary>
	public partial class SceneNavigation : ReceiverUserControl
	{
		//Point to store where the drag started
		private Point m_start;
		/// <summary>
		/// A drag starts only once the pointer is more than this distance from the mouse-down
		/// point. A move of (6,8) gives a distance of exactly 10, so it does not start a drag.
		/// </summary>
		private const double m_Threshold = 10.0;

		/// <summary>
		/// Set on mouse down over an item and cleared on mouse up or when a drag ends. Mouse moves
		/// start a drag only while it is set.
		/// </summary>
		private bool m_dragging = false;
		/// <summary>
		/// The QueryContinueDrag handler updates this during a drag, and HandleReceive reads it to
		/// choose between copying and moving.
		/// </summary>
		private bool m_alt = false;

		private ListBoxItem m_dragSource = null;

		public SceneNavigation()
		{
			this.InitializeComponent();
		}

		private async void AddButton_Click(object sender, RoutedEventArgs e)
		{
			if (ProjectManager.Instance.Game != null)
			{
				// The await resumes on the UI thread, where the game's scene lists are changed.
				var scene = await Scene.CreateNewScene(ProjectManager.Instance.Game.Resolution, false);
				if (scene != null)
					ProjectManager.Instance.Game.AddScene(scene);
			}
		}

		private void RemoveButton_Click(object sender, RoutedEventArgs e)
		{
			// Both list boxes bind to the same Scenes collection, and only the one matching the
			// checked mode button is visible.
			ListBox listBox = (ListModeButton.IsChecked == true) ? ScenesListBox : ScenesWrapBox;
			Scene c = listBox.SelectedItem as Scene;
			int index = listBox.SelectedIndex;

			//first scene can never be removed
			if (c != null && ProjectManager.Instance.Game.Scenes.Count > 1)
			{
				ProjectManager.Instance.Game.RemoveScene(c);
				//if the old index is now out of bounds, then decrement to the last item
				if (index >= listBox.Items.Count)
					index--;
				listBox.SelectedIndex = index;
				// The selection is set first so that the current scene follows whichever item now
				// occupies the old position.
				MainPage.Instance.CurrentScene = listBox.SelectedItem as Scene;
			}
		}

		private void ScenesListBoxItem_PreviewMouseDown(object sender, MouseEventArgs e)
		{
			//Keep a reference to the current item
			m_dragSource = sender as ListBoxItem;
			m_dragging = true;

			// The position is taken relative to this control so it can be compared with later
			// moves measured the same way.
			m_start = CorrectMouseMethods.CorrectGetPosition(this);
		}

		private void ScenesListBoxItem_PreviewMouseUp(object sender, MouseEventArgs e)
		{
			m_dragging = false;
		}

		private void ScenesListBoxItem_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			// If the user is editing text, this is not a drag.
			if ((Keyboard.FocusedElement != null && Keyboard.FocusedElement.GetType() == typeof(TextBox))
				|| !m_dragging)
				return;

			// Get the current position relative to this
			Point position = CorrectMouseMethods.CorrectGetPosition(this);

			// Get the vector of the distance between the initial mouse down position
			// and the current position
			double distance = Math.Sqrt(Math.Pow(position.X - m_start.X, 2) + Math.Pow(position.Y - m_start.Y, 2));

			if (distance > m_Threshold)
			{
				BeginDrag();
			}
		}

		private void BeginDrag()
		{
			//init the dragEffects(indicator of where the drag data came from)
			var adorner = new AdornerWindow { DataContext = m_dragSource.DataContext };
			// This window shows the dragged item's data next to the pointer until the drag ends.
			adorner.Show();

			//get the DPI so we compensate for it in the bitmap - 96 represents 100% - anything more then that means you are on a retina or hi-res monitor.
			var source = PresentationSource.FromVisual(Application.Current.MainWindow);
			var matrix = source.CompositionTarget.TransformToDevice;
			// M11 and M22 are device pixels per unit. At a scale of 1.5 the dpi is 144, so a
			// device position of 300 maps to 300 * (96/144) = 200 units.
			double dpix = matrix.M11 * 96.0;
			double dpiy = matrix.M22 * 96.0;

			//Create the function that is responsible for updating the possition of the adorner window
			GiveFeedbackEventHandler feedbackHandler = new GiveFeedbackEventHandler((x, y) =>
			{
				Point mousepos = CorrectMouseMethods.CorrectGetPosition();
				adorner.SetPosition(mousepos.X * (96 / dpix), mousepos.Y * (96 / dpiy));
			});

			// Alt is read again on every QueryContinueDrag, so its state at the moment of release
			// decides copy or move.
			QueryContinueDragEventHandler extendedClick = new QueryContinueDragEventHandler(
				(x, ne) => m_alt = ne.KeyStates.HasFlag(DragDropKeyStates.AltKey));

			DragDrop.AddGiveFeedbackHandler(m_dragSource, feedbackHandler);
			DragDrop.AddQueryContinueDragHandler(m_dragSource, extendedClick);

			try
			{
				// DoDragDrop blocks until the drop completes or is cancelled, so the cleanup below
				// runs only after the drag is over.
				DragDrop.DoDragDrop(m_dragSource, m_dragSource.DataContext, DragDropEffects.All);
			}
			catch (Exception e)
			{
				System.Console.WriteLine("DragDrop exception: {0}", e);
			}

			// Removing the handlers keeps a later drag from the same item from stacking extra
			// handlers.
			DragDrop.RemoveGiveFeedbackHandler(m_dragSource, feedbackHandler);
			DragDrop.RemoveQueryContinueDragHandler(m_dragSource, extendedClick);

			adorner.Detach();
			m_dragging = false;
		}

		private void Copy_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			if (ListModeButton.IsChecked.Value)
			{
				var scene = ScenesListBox.SelectedItem as Scene;
				if (scene != null)
				{
					GSClipboard.SetDataObject(scene);
				}
			}
			else
			{
				var scene = ScenesWrapBox.SelectedItem as Scene;
				if (scene != null)
				{
					GSClipboard.SetDataObject(scene);
				}
			}
		}

		public override void HandlePaste(object sender, ExecutedRoutedEventArgs e)
		{
			//check to see if the clipboard has a scene
			if (GSClipboard.GetDataObject().GetDataPresent(typeof(Scene)))
			{
				var scene = GSClipboard.GetDataObject().GetData(typeof(Scene)) as Scene;
				// A deep clone with a new copy name is added, so the clipboard scene itself is
				// never inserted and can be pasted again.
				var clone = Scene.DeepClone(scene);
				clone.Name = UtilityMethods.NextCopyName(clone.Name, UtilityMethods.NextNameMode.Scenes);
				ProjectManager.Instance.Game.AddScene(clone);
			}
		}

		#region IReceiver Members
		/// <summary>
		/// Handles scenes dropped on the list.
		/// A dropped scene is moved to the new position, or copied there when Alt is held.
		/// </summary>
		public override bool HandleReceive(object sender, object originalSource, IDataObject data, Point receivePosition, DragDropKeyStates keys = DragDropKeyStates.None)
		{
			// File and folder drops are refused here, and the main page's drag state is ended.
			if (data.GetDataPresent("FileNameW") || data.GetDataPresent("FileDrop"))
			{
				//someoen dragged a folder, not a scene and they dropped it into teh library
				MainPage.Instance.EndDrag();
				return false;
			}

            //keep track of which item in the list we are dragging over
            ListBoxItem l = (originalSource).GetVisualParent<ListBoxItem>();
            object receiveModel = null;
            if (l != null)
            {
                receiveModel = l.DataContext;
            }

			if (data.GetDataPresent(typeof(Scene)))
			{
				Scene scene = data.GetData(typeof(Scene)) as Scene;

				// IndexOf gives -1 when the target is not a scene in the game. A null target means
				// a drop past the last item.
				int newIndex = ProjectManager.Instance.Game.Scenes.IndexOf(receiveModel as Scene);
				if (receiveModel == null)
				{
					//probbaly an add fake node
					newIndex = ProjectManager.Instance.Game.Scenes.Count;
				}

				int oldIndex = ProjectManager.Instance.Game.Scenes.IndexOf(scene);

				// The clone keeps the original in place and is inserted at the target position.
				if (m_alt) // Add new scene
				{
					Scene newScene = Scene.DeepClone(scene);
					newScene.Name = UtilityMethods.NextCopyName(newScene.Name, UtilityMethods.NextNameMode.Scenes);
					ProjectManager.Instance.Game.InsertScene(newIndex, newScene);
					return true;
				}

				// Dropping a scene onto its own position changes nothing and returns false.
				if (newIndex != oldIndex)
				{
					Action setSelectedItem = null;

					// The removal and reinsertion share one undo transaction, so a single undo
					// restores the old order.
					using (DrataZo.Undo.UndoManager.BeginTransaction())
					{
						ProjectManager.Instance.Game.RemoveScene(scene);

						//update the index in case it change durring the remove
						int updateIndex = ProjectManager.Instance.Game.Scenes.IndexOf(receiveModel as Scene);
						if (receiveModel == null)
						{
							//probbaly an add fake node
							updateIndex = ProjectManager.Instance.Game.Scenes.Count;
						}

						//move our stuff into the new possition
						if (newIndex > oldIndex)
						{
							if (updateIndex + 1 < ProjectManager.Instance.Game.Scenes.Count)
								ProjectManager.Instance.Game.InsertScene(updateIndex + 1, scene);
							else
								ProjectManager.Instance.Game.AddScene(scene);
						}
						else
						{
							ProjectManager.Instance.Game.InsertScene(updateIndex, scene);
						}
					}

					setSelectedItem = () => {
						if(ListModeButton.IsChecked == true)
							ScenesListBox.SelectedItem = scene;
						else
							ScenesWrapBox.SelectedItem = scene;
					};

					// The selection is applied through UIThread once the collection change has
					// gone through. The returned task is not awaited.
					UIThread.Execute(setSelectedItem).Forget();
					return true;
				}


			}

			return false;
		}

		private void ScenesListBoxItem_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Delete)
			{
				// The last remaining scene cannot be deleted.
				if (ProjectManager.Instance.Game.Scenes.Count > 1)
				{
					// As with the remove button, the selection and the current scene then go to the
					// item now at the old position.
					ListBox listBox = (ListModeButton.IsChecked == true) ? ScenesListBox : ScenesWrapBox;
					int index = listBox.Items.IndexOf((sender as ListBoxItem).DataContext);
					ProjectManager.Instance.Game.RemoveScene((sender as ListBoxItem).DataContext as Scene);
					if (index >= listBox.Items.Count)
						index--;
					listBox.SelectedIndex = index;
					MainPage.Instance.CurrentScene = listBox.SelectedItem as Scene;
				}
			}
			else if (e.Key == Key.F2)
			{
				ListBoxItem listBoxItem = sender as ListBoxItem;
				if (listBoxItem != null)
				{
					// F2 puts the first NoteEdit inside the item into edit mode.
					var noteEdits = listBoxItem.FindVisualChildren<NoteEdit>();
					if (noteEdits != null && noteEdits.Count() > 0)
					{
						var noteEdit = noteEdits.ElementAt(0);
						noteEdit.EditMode = true;
					}
				}
			}
		}

		private void ReceiverUserControl_DragOver(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(Scene)))
			{
				e.Effects = DragDropEffects.All;
				e.Handled = true;

			}
		}

		private void Grid_PreviewDragOver(object sender, DragEventArgs e)
		{
			// OriginalSource may be the item itself or an element inside its template.
			ListBoxItem lbi = e.OriginalSource is ListBoxItem ? e.OriginalSource as ListBoxItem : e.OriginalSource.GetVisualParent<ListBoxItem>();
			if (lbi != null)
			{
				TreeViewStyles.SetIsValidDragOver(lbi, true);
			}
		}

		private void Grid_PreviewDragLeave(object sender, DragEventArgs e)
		{
			ListBoxItem lbi = e.OriginalSource is ListBoxItem ? e.OriginalSource as ListBoxItem : e.OriginalSource.GetVisualParent<ListBoxItem>();
			if (lbi != null)
			{
				TreeViewStyles.SetIsValidDragOver(lbi, false);
			}
		}

		/// <summary>
		/// Handles setting the current scene equal to the firstrepsonder i teh selected item of the scene list.
		/// Pulling the change up to this level allows us to sync the UI correctly
		/// </summary>
		private void ScenesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Only a Scene selection becomes the current scene, so null or other items during
			// removal are ignored.
			if ((sender as ListBox).SelectedItem is Scene)
			{
				MainPage.Instance.CurrentScene = (sender as ListBox).SelectedItem as Scene;

				var attributesRoot = MainPage.Instance.AttributesEditorFrame.Content as AttributesEditorTabView;
				//also make the attributes editor go to the 2nd page, this way a user can see sync'd to the correct scene
				attributesRoot.MainTabControl.SelectedIndex = 1;
			}
		}

		#endregion
    }
}
