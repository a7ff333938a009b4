/*
 * An integer up/down control whose IntegerValue, width and height are dependency properties, so
 * the control's markup can bind to them. The increment and decrement handlers change the value by
 * one and then raise the bubbling UpDownClicked routed event, so ancestors can react to the click.
 * Giving the text box focus selects its whole content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

using DrataZo.Utility;

namespace DrataZo.Xaml.Controls
{
	public partial class TableSizeControl : UserControl
	{
		#region DependencyProperties

		public static readonly DependencyProperty ControlWidthProperty =
			DependencyProperty.Register("ControlWidth", typeof(int), typeof(TableSizeControl), new UIPropertyMetadata(50));

		public static readonly DependencyProperty ControlHeightProperty =
			DependencyProperty.Register("ControlHeight", typeof(int), typeof(TableSizeControl), new UIPropertyMetadata(23));

		public static readonly DependencyProperty IntegerValueProperty =
			DependencyProperty.Register("IntegerValue", typeof(int), typeof(TableSizeControl), new UIPropertyMetadata(0));
		#endregion

		public TableSizeControl()
		{
			this.InitializeComponent();
		}

		public int ControlWidth
		{
			get { return (int)GetValue(ControlWidthProperty); }
			set { SetValue(ControlWidthProperty, value);}
		}

		/// <summary>
		/// Worked out from ControlHeight on every read: the default of 23 gives (23 - 2) / 2 = 10
		/// through integer division. Assigning to it does nothing.
		/// </summary>
		public int HalfHeight
		{
			get
			{
				int height = (int)GetValue(ControlHeightProperty) - 2; //compensate for border, background, etc.
				return height / 2;
			}
			set { }
		}

		public int ControlHeight 
		{
			get { return (int)GetValue(ControlHeightProperty); }
			set { SetValue(ControlHeightProperty, value); }
		}

		public int IntegerValue
		{
			get { return (int)GetValue(IntegerValueProperty); }
			set { SetValue(IntegerValueProperty, value); }
		}

		private void ClickIncrement(object sender, RoutedEventArgs e)
		{
			// Not clamped: decrementing from 0 gives -1, and there is no upper bound.
			IntegerValue += 1;
			// Raised after the change, so handlers read the new IntegerValue.
			RaiseUpDownClickedEvent();
		}

		private void ClickDecrement(object sender, RoutedEventArgs e)
		{
			IntegerValue -= 1;
			RaiseUpDownClickedEvent();
		}

		private void OnTextBoxGotFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			ValueTextBox.SelectAll();
		}

		public event RoutedEventHandler UpDownClicked
		{
			add { this.AddHandler(UpDownClickedEvent, value); }
			remove { this.RemoveHandler(UpDownClickedEvent, value); }
		}

		/// <summary>
		/// The event bubbles, so a handler on any ancestor element receives clicks from this
		/// control.
		/// </summary>
		public static readonly RoutedEvent UpDownClickedEvent = EventManager.RegisterRoutedEvent(
			"UpDownClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TableSizeControl));

		void RaiseUpDownClickedEvent()
		{
			RoutedEventArgs newEventArgs = new RoutedEventArgs(TableSizeControl.UpDownClickedEvent);
			RaiseEvent(newEventArgs);

		}

		public delegate void UpDownClickedEventHandler(object sender, RoutedEventArgs e);
	}
}
