/*
 * WPF user control holding no behavior of its own, only markup content.
 */
using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for NetworkGetServerTime.xaml
    /// </summary>
    public partial class NetworkGetServerTime : UserControl
    {
        public NetworkGetServerTime()
        {
            // Without this call the control shows none of its markup.
            InitializeComponent(); 
        }
    }
}
