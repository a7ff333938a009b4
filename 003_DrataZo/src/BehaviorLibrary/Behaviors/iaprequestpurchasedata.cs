/*
 * WPF user control with no logic beyond loading its markup-defined content.
 */
using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for IAPRequestPurchaseData.xaml
    /// </summary>
    public partial class IAPRequestPurchaseData : UserControl
    {
        public IAPRequestPurchaseData()
        {
            // Must run first so markup elements exist before any later use.
            InitializeComponent(); 
        }
    }
}
