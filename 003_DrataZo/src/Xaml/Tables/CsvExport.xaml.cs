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
            // Bound after the defaults are set, so the option controls show them.
            DataContext = this;
        }

        public bool ExportColumnTypes { get; set; }

        public bool ExportColumnTitles { get; set; }

        public bool ExportRowTitles { get; set; }

        /// <summary>
        /// Stays false unless Export is pressed, so closing the window any other way reads as a
        /// cancel.
        /// </summary>
        public bool ExportClicked { get; set; }

        /// <summary>
        /// The option values can still be read from the instance after the window closes.
        /// </summary>
        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            ExportClicked = true;
            this.Close();
        }
    }
}
