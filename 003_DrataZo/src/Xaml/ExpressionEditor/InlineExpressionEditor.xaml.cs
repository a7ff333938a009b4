/*
 * Wraps an inner expression editor in a bordered panel, and a mouse press on the panel opens that
 * editor's expanded window. The border turns blue when the inner editor gains focus or shows its
 * window. It turns gray when the editor loses focus or hides the window, and whichever of these
 * events came last sets the colour.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DrataZo.Xaml.ExpressionEditor
{
	/// <summary>
	/// Interaction logic for InlineExpressionEditor.xaml
	/// </summary>
	public partial class InlineExpressionEditor : UserControl
	{
		#region Construction

		public InlineExpressionEditor()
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
			DependencyProperty.Register("BorderColor", typeof(SolidColorBrush), typeof(InlineExpressionEditor),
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
			DependencyProperty.Register("BoundAttribute", typeof(DrataZo.GameObjects.Attributes.Attribute), typeof(InlineExpressionEditor), new UIPropertyMetadata(null));

		private void ExpressionEditorFolded_AdornerShown(object sender, RoutedEventArgs e)
		{
			BorderColor = s_blue;
		}

		private void InternalExpressionEditor_UXFocusGained(object sender, RoutedEventArgs e)
		{
			BorderColor = s_blue;
		}

		/// <summary>
		/// Focus lost and window hidden both restore gray, so the last event decides. For example,
		/// focus gained, then window shown, then window hidden leaves the border gray.
		/// </summary>
		private void InternalExpressionEditor_UXFocusLost(object sender, RoutedEventArgs e)
		{
			BorderColor = s_gray;
		}

		private void InternalExpressionEditor_AdornerHidden(object sender, RoutedEventArgs e)
		{
			BorderColor = s_gray;
		}

		private void StackPanel_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Any mouse button pressed on the panel opens the inner editor's expanded window.
			InternalExpressionEditor.ShowAdorner();
		}

		#endregion
	}
}
