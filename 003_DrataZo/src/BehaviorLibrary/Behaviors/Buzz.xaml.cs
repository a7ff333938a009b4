/*
 * WPF user-control code-behind; the constructor only loads the control's XAML layout.
 */
namespace DrataZo.BehaviorLibrary.Behaviors
{
	public partial class Buzz : System.Windows.Controls.UserControl
	{
		public Buzz()
		{
			InitializeComponent();
		}
	}
}
