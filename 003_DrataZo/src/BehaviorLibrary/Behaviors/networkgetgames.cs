using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for NetworkGetGames.xaml
    /// </summary>
    public partial class NetworkGetGames : UserControl
    {
        public NetworkGetGames()
        {
            // Assigns all four named panels, stacked top to bottom in XAML order.
            InitializeComponent(); 
        }
    }
}
