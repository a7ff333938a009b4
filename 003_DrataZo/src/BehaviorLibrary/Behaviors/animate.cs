using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for Animate.xaml
    /// </summary>
    public partial class Animate : UserControl
    {
        public Animate()
        {
            // Loads Animate.xaml; MainContentWrapPanel stays null until this call returns.
            InitializeComponent(); 
        }
    }
}
