using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for NetworkEndTurn.xaml
    /// </summary>
    public partial class NetworkEndTurn : UserControl
    {
        public NetworkEndTurn()
        {
            // Sets MainContentWrapPanel and WrapPanel_3, which stay null before this runs.
            InitializeComponent(); 
        }
    }
}
