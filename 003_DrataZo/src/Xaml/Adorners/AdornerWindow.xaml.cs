/*
 * Code-behind for a window that is moved to given screen coordinates and later detached and
 * closed.
 */
namespace DrataZo.Xaml.Adorners
{
    /// <summary>
    ///     Interaction logic for AdornerWindow.xaml
    /// </summary>
    public partial class AdornerWindow
    {
        public AdornerWindow()
        {
            InitializeComponent();
        }

        public void SetPosition(double x, double y)
        {
            Left = x;
            Top = y;
        }

        public void Detach()
        {
            // Clearing the data context drops the window's bindings before it closes.
            DataContext = null;
            Close();
        }
    }
}
