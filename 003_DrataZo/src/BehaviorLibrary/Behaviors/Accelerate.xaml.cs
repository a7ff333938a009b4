using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors {
    /// <summary>
    ///     Interaction logic for Accelerate.xaml
    /// </summary>
    public partial class Accelerate : UserControl {
        /// <summary>
        /// Only loads the XAML layout; no logic of its own.
        /// </summary>
        public Accelerate() {
            InitializeComponent();
        }
    }
}
