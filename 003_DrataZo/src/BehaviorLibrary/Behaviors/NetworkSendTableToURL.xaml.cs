/*
 * Code-behind for a WPF user control; its constructor does nothing but run InitializeComponent.
 */
namespace DrataZo.BehaviorLibrary.Behaviors
{
	public partial class NetworkSendTableToURL : System.Windows.Controls.UserControl
	{
		public NetworkSendTableToURL()
		{
			InitializeComponent();
		}
	}
}
