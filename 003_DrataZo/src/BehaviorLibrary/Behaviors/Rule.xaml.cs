using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using DrataZo.Utility.Converters;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// A behavior nugget for game rules.
    /// </summary>
    public partial class Rule : UserControl
    {
        /// <summary>
        /// Builds the rule panel from XAML; named elements exist afterwards.
        /// </summary>
        public Rule()
        {
            InitializeComponent();
        }
    }
}
