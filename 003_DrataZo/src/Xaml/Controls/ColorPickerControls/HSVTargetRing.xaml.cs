/*
 * A draggable marker on the saturation/value field of a colour picker. Drag events from the inner
 * Thumb are re-raised as bubbling routed events whose source is the ring itself, so a containing
 * control can handle them. CanvasLeft and CanvasTop copy themselves into Canvas.Left and
 * Canvas.Top. When the DataContext becomes an HSV, two-way bindings tie them to Saturation and
 * Value on a 256-pixel scale, so the ring and the colour follow each other.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Controls.Primitives;

using DrataZo.Utility;

namespace DrataZo.Xaml.Controls.ColorPickerControls
{
    /// <summary>
    /// Interaction logic for HSVTargetRing.xaml
    /// </summary>
    public partial class HSVTargetRing : UserControl
    {
		#region Custom Events
		
		/// <summary>
		/// The event bubbles, so the picker that contains the ring can subscribe on itself.
		/// </summary>
		public static readonly RoutedEvent DragDeltaEvent = EventManager.RegisterRoutedEvent(
			"DragDelta", RoutingStrategy.Bubble, typeof(DragDeltaEventHandler), typeof(HSVTargetRing));
		
		public event DragDeltaEventHandler DragDelta
		{
			add { this.AddHandler(DragDeltaEvent, value); }
			remove { this.RemoveHandler(DragDeltaEvent, value); }
		}
		
		private void RaiseDragDeltaEvent(DragDeltaEventArgs thumbE)
		{
			// New args are built so that RoutedEvent and Source name the ring rather than the
			// inner thumb; the change values are copied unchanged.
			DragDeltaEventArgs deltaE = new DragDeltaEventArgs(thumbE.HorizontalChange, thumbE.VerticalChange);
			deltaE.RoutedEvent = DragDeltaEvent;
			deltaE.Source = this;
			RaiseEvent(deltaE);
		}
		
		public static readonly RoutedEvent DragStartedEvent = EventManager.RegisterRoutedEvent(
			"DragStarted", RoutingStrategy.Bubble, typeof(DragStartedEventHandler), typeof(HSVTargetRing));
		
		public event DragStartedEventHandler DragStarted
		{
			add { this.AddHandler(DragStartedEvent, value); }
			remove { this.RemoveHandler(DragStartedEvent, value); }
		}
		
		private void RaiseDragStartedEvent(DragStartedEventArgs thumbE)
		{
			DragStartedEventArgs startE = new DragStartedEventArgs(thumbE.HorizontalOffset, thumbE.VerticalOffset);
			startE.RoutedEvent = DragStartedEvent;
			startE.Source = this;
			RaiseEvent(startE);
		}
		
		public static readonly RoutedEvent DragCompletedEvent = EventManager.RegisterRoutedEvent(
			"DragCompleted", RoutingStrategy.Bubble, typeof(DragCompletedEventHandler), typeof(HSVTargetRing));
		
		public event DragCompletedEventHandler DragCompleted
		{
			add { this.AddHandler(DragCompletedEvent, value); }
			remove { this.RemoveHandler(DragCompletedEvent, value); }
		}
		
		private void RaiseDragCompletedEvent(DragCompletedEventArgs thumbE)
		{
			// Canceled is carried through so listeners can tell an aborted drag from a finished
			// one.
			DragCompletedEventArgs completedE = new DragCompletedEventArgs(thumbE.HorizontalChange, thumbE.VerticalChange, thumbE.Canceled);
			completedE.RoutedEvent = DragCompletedEvent;
			completedE.Source = this;
			RaiseEvent(completedE);
		}
		
		#endregion
		
		#region Custom Dependency Properties
		
		//allows Binding
		
		public static DependencyProperty CanvasTopProperty = DependencyProperty.Register("CanvasTop", typeof(double), typeof(HSVTargetRing), new FrameworkPropertyMetadata(0.0, OnCanvasTopChanged));
		
		/// <summary>
		/// Setting this, directly or through the binding, runs OnCanvasTopChanged, which moves the
		/// ring only when its parent is a Canvas.
		/// </summary>
		public double CanvasTop
		{
			get { return (double)GetValue(CanvasTopProperty); }
			set { SetValue(CanvasTopProperty, value); }
		}
		
		public static DependencyProperty CanvasLeftProperty = DependencyProperty.Register("CanvasLeft", typeof(double), typeof(HSVTargetRing), new FrameworkPropertyMetadata(0.0, OnCanvasLeftChanged));
		
		public double CanvasLeft
		{
			get { return (double)GetValue(CanvasLeftProperty); }
			set { SetValue(CanvasLeftProperty, value); }
		}

		#endregion
		
		#region Constructor
		
		public HSVTargetRing()
        {
			InitializeComponent();
        }
        
        #endregion
        
        #region Event Handlers
        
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
		
		#endregion
		
		private void InitializeDataBindings()
		{			
			// Maps saturation 0..1 onto the 256-pixel field, e.g. 0.25 becomes 64.
			var saturationToLeftConverter = new DelegateConverter(s => (double)s * 256, s => (double)s / 256);
			// Value runs upward: 1.0 sits at top 0 and 0.0 at top 256, e.g. 0.75 gives 64 and back
			// again 64 gives 0.75.
			var valueToTopConverter = new DelegateConverter(s => 256.0 - ((double)s * 256), s => 1.0 - ((double)s / 256));

			// A direct cast works here because the only caller first checks that the DataContext
			// is exactly an HSV.
			HSV colorData = (HSV)this.DataContext;
			
			//binds the HSVTargetRing's canvas properties to the colorData's Saturation and Value properties
			
			Binding saturationBinding = new Binding("Saturation");
			// TwoWay means a value written to CanvasLeft is converted back into Saturation, and
			// Saturation changes move the ring.
			saturationBinding.Mode = BindingMode.TwoWay;
			saturationBinding.Source = colorData;
			saturationBinding.Converter = saturationToLeftConverter;
			
			// Setting the binding applies it at once; for example, Saturation 0.5 places the ring
			// at left 128.
			BindingOperations.SetBinding(this, HSVTargetRing.CanvasLeftProperty, saturationBinding);
			
			Binding valueBinding = new Binding("Value");
			valueBinding.Mode = BindingMode.TwoWay;
			valueBinding.Source = colorData;
			valueBinding.Converter = valueToTopConverter;
			
			// For example, Value 1.0 puts the ring at top 0, and Value 0.0 puts it at top 256.
			BindingOperations.SetBinding(this, HSVTargetRing.CanvasTopProperty, valueBinding);
		}
		
		static void OnCanvasTopChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			// This callback is registered only on HSVTargetRing properties, so the sender is
			// always a ring.
			Canvas.SetTop((HSVTargetRing)sender, (double)e.NewValue);
		}
		
		static void OnCanvasLeftChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			Canvas.SetLeft((HSVTargetRing)sender, (double)e.NewValue);
		}

		private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Only exactly HSV matches, not a subclass. A null or other DataContext leaves the
			// existing bindings in place, while each new HSV replaces them.
			if ((e.NewValue != null) && (e.NewValue.GetType() == typeof(HSV)))
				InitializeDataBindings();
		}
    }
}
