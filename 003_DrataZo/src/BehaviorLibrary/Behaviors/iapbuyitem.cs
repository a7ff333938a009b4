using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for IAPBuyItem.xaml
    /// </summary>
    public partial class IAPBuyItem : UserControl
    {
        public IAPBuyItem()
        {
            // Loads the markup; touching MainContentWrapPanel before this call finds it null.
            InitializeComponent(); 
        }
    }
}
