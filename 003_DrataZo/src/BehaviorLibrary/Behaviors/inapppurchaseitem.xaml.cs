using System.Windows;
using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for InAppPurchaseItem.xaml
    /// </summary>
    public partial class InAppPurchaseItem : UserControl
    {
        /// <summary>
        /// Construct an InAppPurchaseItem behavior view.
        /// </summary>
        public InAppPurchaseItem()
        {
            // Only builds the XAML content; this view attaches no handlers of its own.
            InitializeComponent();
        }

    }
}
