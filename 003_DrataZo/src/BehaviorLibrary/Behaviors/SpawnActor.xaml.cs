/*
 * Code-behind that loads its XAML-defined layout and exposes the project manager's current game as
 * a property.
 */
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using DrataZo.Utility.Converters;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for SpawnActor.xaml
    /// </summary>
    public partial class SpawnActor : UserControl
    {
        public SpawnActor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read again on every access, so it returns whatever game ProjectManager.Instance holds at
        /// that moment.
        /// </summary>
        public Game Game { get { return ProjectManager.Instance.Game; } }


    }
}
