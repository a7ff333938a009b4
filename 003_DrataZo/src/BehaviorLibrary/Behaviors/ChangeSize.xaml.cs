/*
 * Code-behind whose constructor only builds the view described in XAML.
 */
using System.Windows;

namespace DrataZo.BehaviorLibrary.Behaviors {
	public partial class ChangeSize {
		public ChangeSize() {
			InitializeComponent();
		}
	}
}
