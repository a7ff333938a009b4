using System.Windows;
using System.Windows.Controls;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for ShowAd.xaml
    /// </summary>
    public partial class ShowAd : UserControl
    {
        /// <summary>
        /// Construct a ShowAd behavior view.
        /// </summary>
        public ShowAd()
        {
            // Only builds the XAML content; this view attaches no handlers of its own.
            InitializeComponent();
        }
    }
}
