using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for IAPRestoreItems.xaml
    /// </summary>
    public partial class IAPRestoreItems : UserControl
    {
        public IAPRestoreItems()
        {
            // Builds the XAML tree; MainContentWrapPanel is usable only after this call.
            InitializeComponent(); 
        }
    }
}
