/*
 * Code-behind for a control that just loads its XAML-defined layout in the constructor and holds
 * no state or logic.
 */
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using DrataZo.Utility.Converters;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for RotateToPosition.xaml
    /// </summary>
    public partial class RotateToPosition : UserControl
    {
        public RotateToPosition()
        {
            InitializeComponent();
        }


    }
}
