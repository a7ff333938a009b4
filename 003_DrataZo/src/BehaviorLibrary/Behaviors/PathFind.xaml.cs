/*
 * WPF user control whose code-behind does nothing beyond loading its XAML markup.
 */
namespace DrataZo.BehaviorLibrary.Behaviors
{
	public partial class PathFind : System.Windows.Controls.UserControl
	{
		public PathFind()
		{
			InitializeComponent();
		}
	}
}
