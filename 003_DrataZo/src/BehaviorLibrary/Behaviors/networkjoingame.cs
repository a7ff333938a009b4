using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for NetworkJoinGame.xaml
    /// </summary>
    public partial class NetworkJoinGame : UserControl
    {
        public NetworkJoinGame()
        {
            // Sets both named panels; the StackPanel fixes their top-to-bottom order.
            InitializeComponent(); 
        }
    }
}
