/*
 * Code-behind for a control whose constructor only loads its XAML-defined layout; it adds no state
 * or logic.
 */
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using DrataZo.Utility.Converters;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for RotateToAngle.xaml
    /// </summary>
    public partial class RotateToAngle : UserControl
    {
        public RotateToAngle()
        {
            InitializeComponent();
        }


    }
}
