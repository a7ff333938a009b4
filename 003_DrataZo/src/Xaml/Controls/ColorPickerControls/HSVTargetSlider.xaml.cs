using DrataZo.Utility;
using System;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;

namespace DrataZo.Xaml.Controls.ColorPickerControls
{
	/// <summary>
	/// Interaction logic for HSVTargetSlider.xaml
	/// </summary>
	public partial class HSVTargetSlider : UserControl
	{
		// Create a custom routed event by first registering a RoutedEventID
		// This event uses the bubbling routing strategy
		public static readonly RoutedEvent DragDeltaEvent =
		EventManager.RegisterRoutedEvent("DragDelta", RoutingStrategy.Bubble,
		typeof(DragDeltaEventHandler), typeof(HSVTargetSlider));

		// Provide CLR accessors for the event
		public event DragDeltaEventHandler DragDelta
		{
			add { AddHandler(DragDeltaEvent, value); }
			remove { RemoveHandler(DragDeltaEvent, value); }
		}

		// This method raises the DragDelta event
		void RaiseDragDeltaEvent(DragDeltaEventArgs thumbE)
		{
			// Re-raise the thumb's drag as this control's own routed event with this control as
			// Source, so handlers further up see the slider rather than the inner Thumb.
			DragDeltaEventArgs routeEvt = new DragDeltaEventArgs(thumbE.HorizontalChange, thumbE.VerticalChange);
			routeEvt.RoutedEvent = DragDeltaEvent;
			routeEvt.Source = this;

			RaiseEvent(routeEvt);
		}

		// Create a custom routed event by first registering a RoutedEventID
		// This event uses the bubbling routing strategy
		public static readonly RoutedEvent DragStartedEvent =
		EventManager.RegisterRoutedEvent("DragStarted", RoutingStrategy.Bubble,
		typeof(DragStartedEventHandler), typeof(HSVTargetSlider));

		// Provide CLR accessors for the event
		public event DragStartedEventHandler DragStarted
		{
			add { AddHandler(DragStartedEvent, value); }
			remove { RemoveHandler(DragStartedEvent, value); }
		}

		// This method raises the DragStarted event
		void RaiseDragStartedEvent(DragStartedEventArgs thumbE)
		{
			DragStartedEventArgs routeEvt = new DragStartedEventArgs(thumbE.HorizontalOffset, thumbE.VerticalOffset);
			routeEvt.RoutedEvent = DragStartedEvent;
			routeEvt.Source = this;

			RaiseEvent(routeEvt);
		}

		// Create a custom routed event by first registering a RoutedEventID
		// This event uses the bubbling routing strategy
		public static readonly RoutedEvent DragCompletedEvent =
		EventManager.RegisterRoutedEvent("DragCompleted", RoutingStrategy.Bubble,
		typeof(DragCompletedEventHandler), typeof(HSVTargetSlider));

		// Provide CLR accessors for the event
		public event DragCompletedEventHandler DragCompleted
		{
			add { AddHandler(DragCompletedEvent, value); }
			remove { RemoveHandler(DragCompletedEvent, value); }
		}

		// This method raises the DragCompleted event
		void RaiseDragCompletedEvent(DragCompletedEventArgs thumbE)
		{
			DragCompletedEventArgs routeEvt = new DragCompletedEventArgs(thumbE.HorizontalChange, thumbE.VerticalChange, thumbE.Canceled);
			routeEvt.RoutedEvent = DragCompletedEvent;
			routeEvt.Source = this;

			RaiseEvent(routeEvt);
		}

		public HSVTargetSlider()
		{
			InitializeComponent();
		}

		private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			RaiseDragDeltaEvent(e);
		}

		private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
		{
			RaiseDragStartedEvent(e);
		}

		private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			RaiseDragCompletedEvent(e);
		}

		public static DependencyProperty CanvasTopProperty = DependencyProperty.Register("CanvasTop",
			typeof(double), typeof(HSVTargetSlider), new FrameworkPropertyMetadata(0.0, OnCanvasTopChanged));

		public double CanvasTop
		{
			get { return (double)GetValue(CanvasTopProperty); }
			set { SetValue(CanvasTopProperty, value); }
		}

		private void InitializeHSVDataBindings()
		{
			// Maps hue 0..360 onto the 256-unit strip and back, e.g. hue 180 gives a top of 128, and
			// a top of 64 gives hue 90.
			var converter = new DelegateConverter((s) => (double)s * 256 / 360, 
				(s) => 360 * (double)s / 256);

			// Only called when the data context is exactly an HSV, so this cast cannot fail here.
			var hsvColor = (HSV)DataContext;

			var yBinding = new Binding("Hue");
			yBinding.Mode = BindingMode.TwoWay;
			yBinding.Source = hsvColor;
			yBinding.Converter = converter;

			// bounding converter
			BindingOperations.SetBinding(this, CanvasTopProperty, yBinding);
		}

		private void InitializeAlphaDataBindings()
		{
			// Alpha text is inverted onto the 256-unit strip: 255 sits at the top (0) and 0 at the
			// bottom (256); e.g. "51" gives (255-51)*256/255 = 204.8. Text that does not parse puts
			// the marker at the top. A position goes back as the alpha's text.
			var converter = new DelegateConverter((s) =>
			{
				double alphaVal = -1;
				bool parsed = Double.TryParse((string)s, out alphaVal);

				if (parsed)
				{
					return (255 - alphaVal) * 256 / 255;
				}
				else
				{
					return 0;
				}
			},
				(s) => ((byte)(255 * (256.0 - (double)s) / 256)).ToString());

			var alphaTextBox = (TextBox)DataContext;

			var yBinding = new Binding("Text");
			yBinding.Mode = BindingMode.TwoWay;
			yBinding.Source = alphaTextBox;
			yBinding.Converter = converter;

			// bounding converter
			BindingOperations.SetBinding(this, CanvasTopProperty, yBinding);
		}

		private static void OnCanvasTopChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// Writing Canvas.Top moves the control only when its parent is a Canvas.
			Canvas.SetTop(sender as HSVTargetSlider, (double)e.NewValue);
		}

		private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Exact type checks: subclasses of HSV or TextBox, and null, leave the current binding
			// in place.
			if (e.NewValue != null && e.NewValue.GetType() == typeof(HSV))
			{
				InitializeHSVDataBindings();
			}
			else if (e.NewValue != null && e.NewValue.GetType() == typeof(TextBox))
			{
				InitializeAlphaDataBindings();
			}
		}
	}
}
