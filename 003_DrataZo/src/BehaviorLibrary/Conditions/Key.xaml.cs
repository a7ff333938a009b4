using System.Windows;
using System.Windows.Controls;

using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.Utility;

namespace DrataZo.BehaviorLibrary.Conditions
{
	/// <summary>
	/// Interaction logic for Key.xaml
	/// </summary>
	partial class Key
	{
		#region Constructor
		/// <summary>
		/// Constructor for Key
		/// </summary>
		public Key()
		{
			InitializeComponent();
		}
		#endregion // Constructor
		
		#region Event Handlers

		/// <summary>
		/// Event handler for textbox got focus, updates model to notify when keys are pressed.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event args.</param>
		private void TextBox_GotFocus(object sender, RoutedEventArgs e)
		{
			// The keyboard model is shared, so only one box is the target at a time. Focusing this
			// box replaces any earlier target.
			KeyboardModel.Instance.Target = sender as TextBox;
		}

		/// <summary>
		/// Event handler for textbox lost focus, updates model to notify when keys have been released.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event args.</param>
		private void TextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			// This clears the target even if another box already took it, so it relies on the next
			// box's GotFocus running after this.
			KeyboardModel.Instance.Target = null;			
		}

		/// <summary>
		/// Loads the combo box for Key
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event args.</param>
		private void MainSelectionComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			// Attached only to a ComboBox in the XAML; otherwise cb is null and Add throws.
			var cb = sender as ComboBox;
			// Loaded comes again each time the view is shown; the items are added once.
			if (cb.Items.Count > 0)
			{
				return;
			}

			cb.Items.Add("up".ToLocalizedString());
			cb.Items.Add("down".ToLocalizedString());
		}

		#endregion // Event Handlers
	}
}
