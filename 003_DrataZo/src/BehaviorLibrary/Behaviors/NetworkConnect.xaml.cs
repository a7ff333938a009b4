/*
 * Code-behind whose constructor only loads the view declared in XAML.
 */
using System.Windows;

namespace DrataZo.BehaviorLibrary.Behaviors {
    public partial class NetworkConnect {
        public NetworkConnect() {
            InitializeComponent();
        }
    }
}
