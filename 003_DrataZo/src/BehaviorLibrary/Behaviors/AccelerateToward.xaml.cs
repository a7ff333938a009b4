using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors {
    /// <summary>
    ///     Interaction logic for AccelerateToward.xaml
    /// </summary>
    public partial class AccelerateToward : UserControl {
        /// <summary>
        /// Only loads the XAML layout; no logic of its own.
        /// </summary>
        public AccelerateToward() {
            InitializeComponent();
        }
    }
}
