using System.Windows;

namespace DrataZo.Xaml.Dashboard
{
    /// <summary>
    /// The dashboard window (Tools menu): shows the dashboard's pages, starting at InitialPage,
    /// and closes when a project summary page has loaded its project (its Exit event).
    /// </summary>
    public partial class Dashboard : Window
    {
        public Dashboard()
        {
            InitializeComponent();
            AddHandler(ProjectSummaryView.ExitEvent, new RoutedEventHandler((sender, e) => Close()));
            DashboardFrame.Navigate(new InitialPage());
        }
    }
}
