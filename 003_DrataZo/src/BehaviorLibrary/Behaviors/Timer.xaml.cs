using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using DrataZo.Utility.Converters;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// A behavior nugget for game time events.
    /// </summary>
    public partial class Timer : UserControl
    {
        public Timer()
        {
            // Builds the timer panel from XAML; named elements exist afterwards.
            InitializeComponent();
        }
    }
}
