using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DrataZo.Xaml.Tables
{
	/// <summary>
	/// Interaction logic for CsvExport.xaml
	/// </summary>
	public partial class CsvExport : Window
	{
        /// <summary>
        /// All three export options start enabled.
        /// </summary>
        public CsvExport()
        {
            InitializeComponent();

            ExportColumnTypes = true;
            ExportColumnTitles = true;
            ExportRowTitles = true;

        }

        public bool ExportColumnTypes { get; set; }

        public bool ExportColumnTitles { get; set; }

        public bool ExportRowTitles { get; set; }

        /// <summary>
        /// Clicking Export only closes the window. The option values can still be read from the
        /// instance afterwards.
        /// </summary>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
