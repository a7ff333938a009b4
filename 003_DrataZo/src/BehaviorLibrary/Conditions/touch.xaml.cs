using System.Windows;
using System.Windows.Controls;
using DrataZo.Utility;

namespace DrataZo.BehaviorLibrary.Conditions
{
    /// <summary>
    /// Interaction logic for Touch.xaml
    /// </summary>
    public partial class Touch : UserControl
    {
        /// <summary>
        /// Constructor only; the touch-state list is filled later, from
        /// MainSelectionComboBox_Loaded.
        /// </summary>
        public Touch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds the four localized touch states in a fixed order: pressed, released, inside,
        /// outside. The chosen position is stored as the predicate's MouseState (0 is pressed).
        /// </summary>
        private void MainSelectionComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            // Loaded comes again each time the view is shown; the items are added once.
            if (comboBox.Items.Count > 0)
            {
                return;
            }

            comboBox.Items.Add(UtilityMethods.ToLocalizedString("pressed"));
            comboBox.Items.Add(UtilityMethods.ToLocalizedString("released"));
            comboBox.Items.Add(UtilityMethods.ToLocalizedString("inside"));
            comboBox.Items.Add(UtilityMethods.ToLocalizedString("outside"));
        }
    }
}
