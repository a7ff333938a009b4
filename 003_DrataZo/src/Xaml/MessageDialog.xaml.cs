/*
 * Shows a text message in a dialog; Text defaults to null, and OK sets DialogResult to true, which
 * in WPF also closes a window opened with ShowDialog.
 */
using System.Windows;

namespace DrataZo.Xaml
{
	/// <summary>
	/// Interaction logic for MessageDialog.xaml
	/// </summary>
	public partial class MessageDialog
	{
		public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string),
			typeof(MessageDialog), new UIPropertyMetadata(null));

		public MessageDialog()
		{
			InitializeComponent();
		}

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		private void OnOkClicked(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
