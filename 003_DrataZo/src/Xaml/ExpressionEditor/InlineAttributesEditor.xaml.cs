/*
 * Wraps an inner parameter selection editor in a bordered panel, and a mouse press on the panel
 * opens that editor's expanded window. The border turns blue when the window is shown and gray
 * when it is hidden. The inner editor's ParameterChanged is raised again as this control's own
 * bubbling event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DrataZo.Xaml.ExpressionEditor
{
	/// <summary>
	/// Interaction logic for InlineAttributesEditor.xaml
	/// </summary>
	public partial class InlineAttributesEditor : UserControl
	{
		#region Construction

		public InlineAttributesEditor()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties
		public SolidColorBrush BorderColor
		{
			get { return (SolidColorBrush)GetValue(BorderColorProperty); }
			set { SetValue(BorderColorProperty, value); }
		}

		/// <summary>
		/// Static brushes shared by every instance. The gray has the same colour as the BorderColor
		/// default, but the default is a separate brush object.
		/// </summary>
		private static SolidColorBrush s_gray = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#FF8C8C8C"));
		private static SolidColorBrush s_blue = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#FF37C1F1"));

		// Using a DependencyProperty as the backing store for BorderColor.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty BorderColorProperty =
			DependencyProperty.Register("BorderColor", typeof(SolidColorBrush), typeof(InlineAttributesEditor),
			new UIPropertyMetadata(new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#FF8C8C8C"))));

		/// <summary>
		/// No change callback is registered, so setting it triggers nothing in this class.
		/// </summary>
		public DrataZo.GameObjects.Attributes.Attribute BoundAttribute
		{
			get { return (DrataZo.GameObjects.Attributes.Attribute)GetValue(BoundAttributeProperty); }
			set { SetValue(BoundAttributeProperty, value); }
		}

		// Using a DependencyProperty as the backing store for BoundAttribute.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty BoundAttributeProperty =
			DependencyProperty.Register("BoundAttribute", typeof(DrataZo.GameObjects.Attributes.Attribute), typeof(InlineAttributesEditor), new UIPropertyMetadata(null));

		#endregion

		private void StackPanel_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Any mouse button pressed on the panel opens the inner editor's expanded window.
			InternalParameterSelectionEditor.ShowAdorner();
		}

		private void InternalParameterSelectionEditor_AdornerShown(object sender, RoutedEventArgs e)
		{
			// Together with the hidden handler below, this keeps the border blue from the shown
			// event until the hidden event.
			BorderColor = s_blue;
		}

		private void InternalParameterSelectionEditor_AdornerHidden(object sender, RoutedEventArgs e)
		{
			BorderColor = s_gray;
		}

		#region Parameter Changed Event

		public static readonly RoutedEvent ParameterChangedEvent = EventManager.RegisterRoutedEvent(
			"ParameterChanged",
			RoutingStrategy.Bubble,
			typeof(RoutedEventHandler),
			typeof(InlineAttributesEditor));

		public event RoutedEventHandler ParameterChanged
		{
			add { AddHandler(ParameterChangedEvent, value); }
			remove { RemoveHandler(ParameterChangedEvent, value); }
		}

		private void RaiseParameterChangedEvent()
		{
			RoutedEventArgs parameterChangedArgs = new RoutedEventArgs(InlineAttributesEditor.ParameterChangedEvent);
			// RaiseEvent fills in this control as the source, so listeners further up see this
			// editor rather than the inner one.
			RaiseEvent(parameterChangedArgs);
		}
		#endregion

		private void InternalParameterSelectionEditor_ParameterChanged(object sender, RoutedEventArgs e)
		{
			// Relays the inner editor's event, which then bubbles on from here.
			this.RaiseParameterChangedEvent();
		}
	}
}
