using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for IAPConsumeItem.xaml
    /// </summary>
    public partial class IAPConsumeItem : UserControl
    {
        public IAPConsumeItem()
        {
            // Assigns MainContentWrapPanel from the XAML; it stays null before this call.
            InitializeComponent(); 
        }
    }
}
