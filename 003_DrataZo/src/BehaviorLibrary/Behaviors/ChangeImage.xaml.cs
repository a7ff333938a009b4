/*
 * Code-behind whose constructor only loads the view defined in XAML.
 */
using System.Windows;

namespace DrataZo.BehaviorLibrary.Behaviors {
    public partial class ChangeImage {
        public ChangeImage() {
            InitializeComponent();
        }
    }
}
