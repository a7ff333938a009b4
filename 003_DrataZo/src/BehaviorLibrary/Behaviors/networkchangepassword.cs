/*
 * Markup-only WPF user control; the constructor just builds its declared visual tree.
 */
using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for NetworkChangePassword.xaml
    /// </summary>
    public partial class NetworkChangePassword : UserControl
    {
        public NetworkChangePassword()
        {
            // Later code touching named markup elements needs this call first.
            InitializeComponent(); 
        }
    }
}
