/*
 * Code-behind whose constructor just builds the XAML-declared view.
 */
using System.Windows;

namespace DrataZo.BehaviorLibrary.Behaviors {
    public partial class NetworkCreateGame {
        public NetworkCreateGame() {
            InitializeComponent();
        }
    }
}
