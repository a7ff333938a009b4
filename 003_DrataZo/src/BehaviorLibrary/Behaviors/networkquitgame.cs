using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for NetworkQuitGame.xaml
    /// </summary>
    public partial class NetworkQuitGame : UserControl
    {
        public NetworkQuitGame()
        {
            // WrapPanel_3 becomes non-null only once this call has built the tree.
            InitializeComponent(); 
        }
    }
}
