using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects.Attributes;
using DrataZo.Xaml.Controls.BehaviorControls.BehaviorAttributeControls;

namespace DrataZo.Xaml.ExpressionEditor
{
	/// <summary>
	/// Interaction logic for AngleExpressionEditor.xaml
	/// </summary>
	public partial class AngleExpressionEditor : UserControl
	{
		/// <summary>
		/// The expression editor and the circlet follow it through their bindings in the XAML.
		/// </summary>
		public static readonly DependencyProperty BoundAngleProperty =
			DependencyProperty.Register("BoundAngle", typeof (Attribute),
			                            typeof (AngleExpressionEditor), new UIPropertyMetadata((PropertyChangedCallback) null));

		/// <summary>
		/// CLR wrapper over BoundAngleProperty for binding and styling.
		/// </summary>
		public Attribute BoundAngle
		{
			get { return (Attribute) GetValue(BoundAngleProperty); }
			set { SetValue(BoundAngleProperty, value); }
		}

		public AngleExpressionEditor()
		{
			InitializeComponent();
		}

		private void AngleCirclet_AngleChanged(object sender, RoutedEventArgs e)
		{
			// Turning the dial leaves the expression editor editable; nothing here sets read-only
			// mode back on.
			MainExpressionEditor.InternalExpressionEditor.IsReadOnlyMode = false;
		}
	}
}
