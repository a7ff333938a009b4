using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for DisplayText.xaml: the text the behavior shows on the actor (its "text"
    /// attribute).
    /// </summary>
    public partial class DisplayText : UserControl
    {
        public DisplayText()
        {
            // Builds the panel from its XAML; the binding reads the BehaviorViewModel.
            InitializeComponent();
        }
    }
}
