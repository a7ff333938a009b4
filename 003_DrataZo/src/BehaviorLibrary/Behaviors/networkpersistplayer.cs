/*
 * Plain WPF user control; all of its content and layout come from markup.
 */
using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for NetworkPersistPlayer.xaml
    /// </summary>
    public partial class NetworkPersistPlayer : UserControl
    {
        public NetworkPersistPlayer()
        {
            // Builds the markup tree when the control is constructed.
            InitializeComponent(); 
        }
    }
}
