using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for PlayMusic.xaml: the music the behavior plays (its "musicName" attribute).
    /// </summary>
    public partial class PlayMusic : UserControl
    {
        public PlayMusic()
        {
            // Builds the panel from its XAML; the binding reads the BehaviorViewModel.
            InitializeComponent();
        }
    }
}
