using System.Windows;
using System.Windows.Controls;

namespace DrataZo.Xaml.Controls
{
	/// <summary>
	/// Interaction logic for VectorFrameNodeCircle.xaml
	/// </summary>
	public partial class VectorFrameNodeCircle : UserControl
	{
		/// <summary>
		/// A control with only an empty grid and no logic of its own.
		/// </summary>
		public VectorFrameNodeCircle()
		{
			this.InitializeComponent();
		}

	}
}
