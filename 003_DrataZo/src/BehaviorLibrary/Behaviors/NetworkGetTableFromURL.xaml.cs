/*
 * WPF user control code-behind whose constructor just builds the content declared in XAML.
 */
namespace DrataZo.BehaviorLibrary.Behaviors
{
	public partial class NetworkGetTableFromURL : System.Windows.Controls.UserControl
	{
		public NetworkGetTableFromURL()
		{
			InitializeComponent();
		}
	}
}
