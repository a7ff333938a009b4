/*
 * Code-behind of a WPF user control; construction only loads its XAML-declared content.
 */
namespace DrataZo.BehaviorLibrary.Behaviors
{
	public partial class EndGame : System.Windows.Controls.UserControl
	{
		public EndGame()
		{
			InitializeComponent();
		}
	}
}
