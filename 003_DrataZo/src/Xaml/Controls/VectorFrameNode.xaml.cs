using System.Windows;
using System.Windows.Controls;

namespace DrataZo.Xaml.Controls
{
    /// <summary>
    /// Interaction logic for VectorFrameNode.xaml
    /// </summary>
    public partial class VectorFrameNode : UserControl
    {
        public VectorFrameNode()
        {
            // Loads the matching XAML; named child elements are null until this has run.
            InitializeComponent();
        }
    }
}
