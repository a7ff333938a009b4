using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.Utility;

namespace DrataZo.BehaviorLibrary.Conditions
{
	/// <summary>
	/// Interaction logic for MouseButton.xaml
	/// </summary>
	partial class MouseButton 
	{
		#region Constructor
		/// <summary>
		/// Constructor for MouseButton
		/// </summary>
		public MouseButton()
		{
			InitializeComponent();
		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Loads the combo box for Mouse button
		/// </summary>
		/// <param name="sender">The sending object</param>
		/// <param name="e">The relevent event args.</param>
		private void MainSelectionComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			// Attached only to a ComboBox in the XAML. Any other sender leaves cb null, and the
			// Add below throws.
			var cb = sender as ComboBox;
			// Loaded comes again each time the view is shown; the items are added once.
			if (cb.Items.Count > 0)
			{
				return;
			}

			// The text depends on the user's language, so position tells the choices apart: 0 is
			// up, 1 is down. The position is stored as the predicate's MouseState.
			cb.Items.Add("up".ToLocalizedString());
			cb.Items.Add("down".ToLocalizedString());
		}
		#endregion
	}
}
