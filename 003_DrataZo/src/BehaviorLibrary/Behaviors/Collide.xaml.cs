/*
 * Code-behind that loads its XAML view and exposes the project's current Game to bindings.
 */
using DrataZo.GameObjects;

namespace DrataZo.BehaviorLibrary.Behaviors {
    public partial class Collide {
        public Collide() {
            InitializeComponent();
        }

        public Game Game {
            get => ProjectManager.Instance.Game;
        }
    }
}
