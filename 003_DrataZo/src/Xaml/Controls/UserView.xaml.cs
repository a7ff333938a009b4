/*
 * Opens a user popup whose ListBoxItems, picked by their Tag string, open a web page through
 * ProjectManager, show a login window or start a logout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DrataZo.Xaml.Controls
{
	/// <summary>
	/// Interaction logic for UserView.xaml
	/// </summary>
	public partial class UserView
	{
		public UserView()
		{
			InitializeComponent();
		}

		private void OpenPopup_Click(object sender, RoutedEventArgs e)
		{
			UserPopup.IsOpen = true;
		}

		private void UserListPopup_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Tags that match no case do nothing, and any mouse-down, even one not on a list item,
			// closes the popup below.
			if (e.Source is ListBoxItem item)
				switch (item.Tag.ToString())
				{
					case "portfolio":
						ProjectManager.Instance.OpenURL("http://portal.example/p/" + User.Instance.UserName);
						break;
					case "cookbook":
						ProjectManager.Instance.OpenURL("http://cookbook.portal.example");
						break;
					case "marketplace":
						ProjectManager.Instance.OpenURL("http://marketplace.portal.example");
						break;
					case "arcade":
						ProjectManager.Instance.OpenURL("http://portal.example/arcade");
						break;
					case "signin":
						new LoginWindow().Show();
						break;
					case "signout":
						// The logout task is passed to Forget instead of being awaited, so the
						// popup closes without waiting.
						LoginManager.Logout().Forget();
						break;
				}

			UserPopup.IsOpen = false;
		}
	}
}
