/*
 * Code-behind for a scene list that mirrors the Game's scenes in the Scenes dependency property
 * and rebuilds it whenever the game's scene references change. Mouse down records the pressed
 * element and its item. Moving far enough starts a WPF drag with a floating adorner, and the drop
 * handler reorders scenes, or duplicates one when Ctrl is held. Selecting a scene sets MainPage's
 * current scene. Copy keeps a deep clone, and each paste adds that clone and then takes a new one.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DrataZo.GameObjects;
using DrataZo.Utility;
using DrataZo.Xaml.Controls;

namespace DrataZo.Xaml.Navigation
{
	/// <summary>
	/// Interaction logic for SceneNavigation.xaml
	/// </summary>
	public partial class SceneNavigation
	{
		/// <summary>
		/// This is how far the pointer must move before a press becomes a drag: moving from (0,0)
		/// to (6,8) is exactly 10, which is not greater than the limit, so no drag starts.
		/// </summary>
		private const double m_Threshold = 10;
		public static readonly DependencyProperty ScenesProperty = DependencyProperty.Register("Scenes", typeof(ObservableCollection<Scene>), typeof(SceneNavigation), new UIPropertyMetadata(null));
		private bool m_dragging;
		private FrameworkElement m_element;
		private bool m_ctrl;
		private object m_item;
		private Point m_start;
		private Scene m_copySource;

		public SceneNavigation()
		{
			InitializeComponent();
			ListBoxScenes.Items.Clear();
		}

		public ObservableCollection<Scene> Scenes
		{
			get { return (ObservableCollection<Scene>)GetValue(ScenesProperty); }
			set { SetValue(ScenesProperty, value); }
		}

		public void SceneRefsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// The whole collection is rebuilt from Game.Scenes instead of applying the individual
			// change, so the list follows the game's current order.
			Scenes = new ObservableCollection<Scene>(ProjectManager.Instance.Game.Scenes.ToList());
		}
		
		/// <summary>
		/// DoDragDrop blocks until the drop ends, so the feedback handlers and the adorner are
		/// removed only afterward, and then m_dragging is reset.
		/// </summary>
		public void BeginDrag()
		{
			var adorner = new Adorners.AdornerWindow		{
				DataContext = m_item
			};
			adorner.Show();

			// The cursor position is scaled by 96/dpi: at 144 DPI, M11 is 1.5, dpix is 144, and X
			// = 300 places the adorner at 300*(96/144) = 200.
			var matrix = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
			var dpix = matrix.M11 * 96;
			var dpiy = matrix.M22 * 96;
			GiveFeedbackEventHandler giveFeedbackEvent = (x, y) =>
			{
				var p = CorrectMouseMethods.CorrectGetPosition();
				adorner.SetPosition(p.X*(96/dpix), p.Y*(96/dpiy));
			};
			QueryContinueDragEventHandler queryEvent = (x, ne) =>
			{
				// The Ctrl state is sampled throughout the drag so that InternalDrop can tell a
				// copy from a move.
				m_ctrl = ne.KeyStates.HasFlag(DragDropKeyStates.ControlKey);
			};
			DragDrop.AddGiveFeedbackHandler(m_element, giveFeedbackEvent);
			DragDrop.AddQueryContinueDragHandler(m_element, queryEvent);

			DragDrop.DoDragDrop(m_element, m_item, DragDropEffects.All);

			DragDrop.RemoveGiveFeedbackHandler(m_element, giveFeedbackEvent);
			DragDrop.RemoveQueryContinueDragHandler(m_element, queryEvent);
			adorner.Detach();
			m_dragging = false;
		}

		private async void OnAddItem(object sender, RoutedEventArgs e)
		{
			if (ProjectManager.Instance.Game == null)
				return;

			// If CreateNewScene yields null, nothing is added.
			var scene = await Scene.CreateNewScene(ProjectManager.Instance.Game.Resolution, false);

			if (scene != null)
				ProjectManager.Instance.Game.AddScene(scene);

		}

		private void OnRemoveItem(object sender, RoutedEventArgs e)
		{
			var scene = ListBoxScenes.SelectedItem as Scene;
			var index = ListBoxScenes.SelectedIndex;

			if (scene != null)
			{
				// The last remaining scene cannot be removed. After a removal the same index is
				// reselected, stepping back one if it now lies past the end: removing the last of
				// 3 scenes (index 2) selects index 1.
				if (ProjectManager.Instance.Game.Scenes.Count > 1)
				{
					ProjectManager.Instance.Game.RemoveScene(scene);
					if (index >= ListBoxScenes.Items.Count)
						index--;
					ListBoxScenes.SelectedIndex=index;
					MainPage.Instance.CurrentScene = ListBoxScenes.SelectedItem as Scene;
				}

			}
		}
		
		private void OnShopItem(object sender, RoutedEventArgs e)
		{
		}

		private void StackPanelMouseMove(object sender, MouseEventArgs e)
		{
			if (m_dragging)
			{
				var pt = CorrectMouseMethods.CorrectGetPosition(this);
				// Straight-line distance from the press point, compared against m_Threshold.
				var distance = Math.Sqrt(Math.Pow(pt.X - m_start.X, 2) + Math.Pow(pt.Y - m_start.Y, 2));
				if (distance > m_Threshold)
					BeginDrag();
			}
		}

		private void SceneListMouseDown(object sender, MouseButtonEventArgs e)
		{
			m_element = sender as FrameworkElement;
			if (m_element != null)
				m_item = m_element.DataContext;

			// Dragging is armed even when the sender is not a FrameworkElement; mouse up disarms
			// it.
			m_dragging = true;
			m_start = CorrectMouseMethods.CorrectGetPosition(this);
		}

		private void StackPanelMouseUp(object sender, MouseButtonEventArgs e)
		{
			m_dragging = false;
		}
		
		private void InternalDrop(object sender, DragEventArgs e)
		{
			//its a Spriteframe

			if (e.Data.GetDataPresent("FileNameW") || e.Data.GetDataPresent("FileDrop"))
			{
				MainPage.Instance.EndDrag();
				return;
			}			

		    // OTHERWISE ITS A SCENE
	        var targetElement = sender as FrameworkElement;
	        if (targetElement == null) return;
			var anElement = targetElement.DataContext;

			if (e.Data.GetDataPresent(typeof(Scene)))
			{
				var scene = e.Data.GetData(typeof(Scene)) as Scene;
				var index = ProjectManager.Instance.Game.Scenes.IndexOf(anElement as Scene);
				var movingIndex = ProjectManager.Instance.Game.Scenes.IndexOf(scene);

				// With Ctrl held, a deep clone is inserted at the target's index, and the dragged
				// scene stays where it was.
				if (m_ctrl)
				{
					ProjectManager.Instance.Game.InsertScene(index, Scene.DeepClone(scene));
					return;
				}
				
				// Example with [A,B,C,D,E]: dropping B (index 1) on D (index 3) removes B, finds D
				// at 2 and inserts at 3, giving [A,C,D,B,E]. A downward move therefore lands after
				// the target, an upward move lands before it, and a target at the end falls back
				// to AddScene.
				if (index != movingIndex)
				{
					ProjectManager.Instance.Game.RemoveScene(scene);

					var nextIndex = ProjectManager.Instance.Game.Scenes.IndexOf(anElement as Scene);

					if (index > movingIndex)
					{
						if (nextIndex + 1 < ProjectManager.Instance.Game.Scenes.Count)		
							ProjectManager.Instance.Game.InsertScene(nextIndex+1, scene);
						else
							ProjectManager.Instance.Game.AddScene(scene);
					}
					else
						ProjectManager.Instance.Game.InsertScene(nextIndex, scene);

				}
			}
		}

		private void ListBoxScenesSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			//update the current scene
			var scene = ListBoxScenes.SelectedItem as Scene;
			if (scene == null) return;
			MainPage.Instance.CurrentScene = scene;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (ProjectManager.Instance.Game != null)
			{
				// Hooks scene-reference changes and fills the list right away from the current
				// scenes.
				ProjectManager.Instance.Game.SceneReferences.CollectionChanged += SceneRefsChanged;
				Scenes = new ObservableCollection<Scene>(ProjectManager.Instance.Game.Scenes.ToList());
			}
		}

		private void Copy_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			var sceneNav = e.Source as SceneNavigation;
            if (sceneNav == null) return;
            // Only a copy command whose source is a SceneNavigation captures the selected scene.
            var scene = sceneNav.ListBoxScenes.SelectedItem as Scene;
			m_copySource = Scene.DeepClone(scene);

		}

		private void Paste_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			if (m_copySource != null)
			{
				// Each paste renames and adds the held clone, then re-clones it, so the next paste
				// adds a separate object whose name builds on the last one.
				m_copySource.Name = UtilityMethods.NextCopyName(m_copySource.Name, UtilityMethods.NextNameMode.Scenes);
				ProjectManager.Instance.Game.AddScene(m_copySource);
				m_copySource = Scene.DeepClone(m_copySource);
			}
		}

		private void StackPanel_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Delete and Backspace act like the remove button.
			if (e.Key == Key.Delete || e.Key == Key.Back)
				OnRemoveItem(sender, e);
		}
	}
}
