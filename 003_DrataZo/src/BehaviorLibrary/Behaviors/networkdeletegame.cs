using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for NetworkDeleteGame.xaml
    /// </summary>
    public partial class NetworkDeleteGame : UserControl
    {
        public NetworkDeleteGame()
        {
            // Assigns MainContentWrapPanel and WrapPanel_3, stacked vertically in XAML order.
            InitializeComponent(); 
        }
    }
}
