using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for NetworkEndGame.xaml
    /// </summary>
    public partial class NetworkEndGame : UserControl
    {
        public NetworkEndGame()
        {
            // Assigns both stacked panels; code must not use them before this.
            InitializeComponent(); 
        }
    }
}
