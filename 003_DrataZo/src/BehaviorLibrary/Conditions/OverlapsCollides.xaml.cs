using System.Windows;
using System.Windows.Controls;

using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.Utility;
using System.Reactive.Linq;

namespace DrataZo.BehaviorLibrary.Conditions
{
	/// <summary>
	/// Interaction logic for OverlapsCollides.xaml
	/// </summary>
	partial class OverlapsCollides
	{
		#region Properties
		/// <summary>
		/// Gets the game from the project manager instance.
		/// </summary>
		public Game Game => ProjectManager.Instance.Game;
		#endregion // Properties
	  
		#region Constructor
		/// <summary>
		/// Constructor for OverlapsCollides
		/// </summary>
		public OverlapsCollides()
		{
			InitializeComponent();
		}
		#endregion // Constructor
		
		#region Event Handlers
		/// <summary>
		/// Loads the combo box for overlap collide.
		/// </summary>
		/// <param name="sender">The event sender.</param>
		/// <param name="e">The event args.</param>
		private void ModeSelectionComboBox_Loaded(object sender, RoutedEventArgs e)
		{
			// Attached only to the mode box in the XAML. Any other sender leaves cb null, and the
			// Add below throws.
			var cb = sender as ComboBox;
			// Loaded comes again each time the view is shown; the items are added once.
			if (cb.Items.Count > 0)
			{
				return;
			}

			// The text differs per language, so position tells the modes apart: 0 is type, 1 is
			// tag. MainSelectionComboBox is not filled here.
			cb.Items.Add("actor of type".ToLocalizedString());
			cb.Items.Add("actor with tag".ToLocalizedString());
		}
		#endregion // Event Handlers
	}
}
