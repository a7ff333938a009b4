using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for NetworkStartGame.xaml
    /// </summary>
    public partial class NetworkStartGame : UserControl
    {
        public NetworkStartGame()
        {
            // Both named panels stay null until this loads the XAML.
            InitializeComponent(); 
        }
    }
}
