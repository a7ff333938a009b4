/*
 * Window for the loading screen; its code only builds the content defined in XAML.
 */
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DrataZo.Xaml
{
    /// <summary>
    /// Interaction logic for LoadingScreen.xaml
    /// </summary>
    public partial class LoadingScreen : Window
    {
        public LoadingScreen()
        {
            InitializeComponent();
        }
    }
}
