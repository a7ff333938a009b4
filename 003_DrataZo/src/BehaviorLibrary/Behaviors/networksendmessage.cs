using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for NetworkSendMessage.xaml
    /// </summary>
    public partial class NetworkSendMessage : UserControl
    {
        public NetworkSendMessage()
        {
            // Assigns MainContentWrapPanel above WrapPanel_3, in the order the XAML stacks them.
            InitializeComponent(); 
        }
    }
}
