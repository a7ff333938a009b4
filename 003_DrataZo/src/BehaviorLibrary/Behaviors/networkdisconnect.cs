using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for NetworkDisconnect.xaml
    /// </summary>
    public partial class NetworkDisconnect : UserControl
    {
        public NetworkDisconnect()
        {
            // Loads the XAML; WrapPanel_3 is the only named element it assigns.
            InitializeComponent(); 
        }
    }
}
