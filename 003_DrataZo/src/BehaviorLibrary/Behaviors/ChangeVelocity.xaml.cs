/*
 * Code-behind whose constructor just loads the XAML-defined view.
 */
using System.Windows;

namespace DrataZo.BehaviorLibrary.Behaviors {
    public partial class ChangeVelocity {
        public ChangeVelocity() {
            InitializeComponent();
        }
    }
}
