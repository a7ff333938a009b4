using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for PlaySound.xaml: the sound the behavior plays (its "soundName" attribute).
    /// </summary>
    public partial class PlaySound : UserControl
    {
        public PlaySound()
        {
            // Builds the panel from its XAML; the binding reads the BehaviorViewModel.
            InitializeComponent();
        }
    }
}
