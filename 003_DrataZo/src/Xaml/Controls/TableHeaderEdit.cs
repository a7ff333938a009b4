using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DrataZo.Xaml.Controls
{
	/// <summary>
	/// The editable title in a table editor header. Index counts headers from 1 (0 is the titles
	/// corner) and IsColumnHeader tells a column title from a row title. Return or leaving the box
	/// raises ValueChanged, which the page answers by storing Text or putting the stored title back.
	/// </summary>
	public class TableHeaderEdit : TextBox
	{
		#region DependencyProperties

		public static readonly DependencyProperty IndexProperty =
			DependencyProperty.Register("Index", typeof(int), typeof(TableHeaderEdit), new UIPropertyMetadata(0));

		public static readonly DependencyProperty IsColumnHeaderProperty =
			DependencyProperty.Register("IsColumnHeader", typeof(bool), typeof(TableHeaderEdit), new UIPropertyMetadata(false));
		#endregion

		public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
			"ValueChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TableHeaderEdit));

		public TableHeaderEdit()
		{
			BorderThickness = new Thickness(0);
			Background = Brushes.Transparent;
		}

		public int Index
		{
			get { return (int)GetValue(IndexProperty); }
			set { SetValue(IndexProperty, value); }
		}

		public bool IsColumnHeader
		{
			get { return (bool)GetValue(IsColumnHeaderProperty); }
			set { SetValue(IsColumnHeaderProperty, value); }
		}

		public event RoutedEventHandler ValueChanged
		{
			add { AddHandler(ValueChangedEvent, value); }
			remove { RemoveHandler(ValueChangedEvent, value); }
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Key == Key.Return)
				RaiseEvent(new RoutedEventArgs(ValueChangedEvent));
		}

		protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
		{
			base.OnLostKeyboardFocus(e);
			RaiseEvent(new RoutedEventArgs(ValueChangedEvent));
		}
	}
}
