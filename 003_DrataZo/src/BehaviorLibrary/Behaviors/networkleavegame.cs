using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for NetworkLeaveGame.xaml
    /// </summary>
    public partial class NetworkLeaveGame : UserControl
    {
        public NetworkLeaveGame()
        {
            // Assigns WrapPanel_3 from the XAML; it is null before this call.
            InitializeComponent(); 
        }
    }
}
