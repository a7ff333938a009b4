/*
 * Toolbar control that turns its Add, Remove and Shop button clicks into bubbling routed events
 * for ancestor elements to handle, and shows a scene list in a popup. The popup is filled from the
 * current game's scenes only when the data context is a layer navigation tree view model. While
 * the pointer is over the list, the item under it becomes the selected item. Leaving the list
 * releases mouse capture and closes the popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using DrataZo.Xaml.ViewModel.Navigation;
using System.Windows.Interop;

namespace DrataZo.Xaml.Controls
{
	/// <summary>
	/// Interaction logic for LibraryToolBar.xaml
	/// </summary>
	public partial class LibraryToolbar : UserControl
	{

		// Create a custom routed event by first registering a RoutedEventID
		// This event uses the bubbling routing strategy
		public static readonly RoutedEvent AddItemEvent = EventManager.RegisterRoutedEvent(
			"AddItem", RoutingStrategy.Bubble, typeof(AddItemEventHandler), typeof(LibraryToolbar));
		/// <summary>
		/// Exposed through the RemoveItem CLR event below, so the registered name and the CLR event
		/// name differ.
		/// </summary>
		public static readonly RoutedEvent RemoveSelectedItemsEvent = EventManager.RegisterRoutedEvent(
			"RemoveSelectedItems", RoutingStrategy.Bubble, typeof(AddItemEventHandler), typeof(LibraryToolbar));
		public static readonly RoutedEvent ShopItemEvent = EventManager.RegisterRoutedEvent(
			"ShopItem", RoutingStrategy.Bubble, typeof(ShopItemEventHandler), typeof(LibraryToolbar));
		
		// Provide CLR accessors for the event
		public event RoutedEventHandler AddItem
		{
			add { AddHandler(AddItemEvent, value); }
			remove { RemoveHandler(AddItemEvent, value); }
		}
		public event RoutedEventHandler ShopItem
		{
			add { AddHandler(ShopItemEvent, value); }
			remove { RemoveHandler(ShopItemEvent, value); }
		}
		public event RoutedEventHandler RemoveItem
		{
			add { AddHandler(RemoveSelectedItemsEvent, value); }
			remove { RemoveHandler(RemoveSelectedItemsEvent, value); }
		}

		// This method raises the AddItem event
		void RaiseAddItemEvent()
		{
			// The arguments carry nothing beyond the event identity, so a listener tells which
			// toolbar raised the event from its source.
			RoutedEventArgs newEventArgs = new RoutedEventArgs(LibraryToolbar.AddItemEvent);
			RaiseEvent(newEventArgs);
		}

		void RaiseShopItemEvent()
		{
			RoutedEventArgs newEventArgs = new RoutedEventArgs(LibraryToolbar.ShopItemEvent);
			RaiseEvent(newEventArgs);
		}

		void RaiseRemoveItemEvent()
		{
			RoutedEventArgs newEventArgs = new RoutedEventArgs(LibraryToolbar.RemoveSelectedItemsEvent);
			RaiseEvent(newEventArgs);
		}

		public LibraryToolbar()
		{
			InitializeComponent();
		}

		private void ShowScenePopupButton_Click(object sender, RoutedEventArgs e)
		{
			// For any other data context the click does nothing and the popup stays closed.
			if (DataContext is LayerNavigationTreeViewModel)
			{
				// Assigned again on each opening, so the list shows the Scenes collection as it is
				// at that moment.
				m_sceneListPopup.ItemsSource = ProjectManager.Instance.Game.Scenes;
				scenePopup.IsOpen = true;
			}
		}

		private void m_sceneListPopup_MouseDown(object sender, MouseButtonEventArgs e)
		{
		}

		private void m_sceneListPopup_MouseEnter(object sender, MouseEventArgs e)
		{
			var source = (e.Source as ListBox);
			if (source != null)
			{
				// Capture sends all later pointer input to the list box, so MouseMove keeps firing
				// while the pointer crosses the item containers.
				source.Focus();
				source.CaptureMouse();
			}
		}

		private void m_sceneListPopup_MouseLeave(object sender, MouseEventArgs e)
		{
			var source = (e.Source as ListBox);
			if (source != null)
			{
				source.ReleaseMouseCapture();
			}
			// The popup closes even when the event source is not a ListBox.
			scenePopup.IsOpen = false;
		}

		private void m_sceneListPopup_MouseMove(object sender, MouseEventArgs e)
		{
			var source = (e.Source as ListBox);
			if (source != null)
			{
				var mouse = e.GetPosition(source);
				// Hit testing returns the innermost element under the pointer, such as text inside
				// an item template, which is why the code walks up to the enclosing ListBoxItem.
				var hit = source.InputHitTest(mouse);
				if (hit != null)
				{
					var itemParent = GetVisualParent<ListBoxItem>(hit);
					// When the pointer is over space that belongs to no item, the selection is
					// left unchanged.
					if (itemParent != null)
						source.SelectedItem = itemParent.Content;
				}
			}
		}

		private T GetVisualParent<T>(object childObject) where T : Visual
		{
			DependencyObject child = childObject as DependencyObject;
			// The walk starts at the element itself, so a hit that already is a T comes back
			// unchanged, and reaching the root of the visual tree yields null.
			while ((child != null) && !(child is T))
			{
				child = VisualTreeHelper.GetParent(child);
			}
			return child as T;
		}

		void OnAddClick(object sender, RoutedEventArgs e)
		{
			RaiseAddItemEvent();
		}

		void OnRemoveClick(object sender, RoutedEventArgs e)
		{
			RaiseRemoveItemEvent();
		}

		void OnShopClick(object sender, RoutedEventArgs e)
		{
			RaiseShopItemEvent();
			// The store page opens after the event has been raised, whether or not any listener
			// handled it.
			ProjectManager.Instance.OpenURL("http://store.example/");
		}

		public delegate void AddItemEventHandler(object sender, RoutedEventArgs e);
		public delegate void RemoveItemEventHandler(object sender, RoutedEventArgs e);
		public delegate void ShopItemEventHandler(object sender, RoutedEventArgs e);
	}
}
