/*
 * Code-behind whose constructor just loads the view declared in XAML.
 */
using System.Windows;

namespace DrataZo.BehaviorLibrary.Behaviors {
    public partial class ChangeAttribute {
        public ChangeAttribute() {
            InitializeComponent();
        }
    }
}
