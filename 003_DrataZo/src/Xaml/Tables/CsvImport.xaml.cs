/*
 * A dialog that collects CSV import options: the column data type and whether the first row and
 * first column hold titles. It also records whether the import button was pressed, and its
 * properties stay readable after the window closes.
 */
using DrataZo.Tables;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DrataZo.Xaml.Tables
{
    /// <summary>
    /// Interaction logic for CsvImport.xaml
    /// </summary>
    public partial class CsvImport : Window, INotifyPropertyChanged
    {
        public CsvImport()
        {
            InitializeComponent();

            // The setter raises a change notification. No column type is chosen at start.
            ImportDataType = ColumnType.CTYPE_NOT_DEFINED;
            ImportColumnTitles = true;
            ImportRowTitles = true;
            // Bound after the defaults are set, so the option controls show them.
            DataContext = this;
        }

        #region properties

        ColumnType _ctype;
        public ColumnType ImportDataType
        {
            get
            {
                return _ctype;
            }
            set
            {
                _ctype = value;
                OnPropertyChanged("ImportDataType");
            }
        }
       
        /// <summary>
        /// These plain auto-properties raise no notification, so later changes from code won't
        /// refresh bound controls.
        /// </summary>
        public bool ImportColumnTitles { get; set; }
        public bool ImportRowTitles { get; set; }

        /// <summary>
        /// It stays false unless the import button is clicked. Closing the window any other way
        /// leaves it false.
        /// </summary>
        public bool ImportClicked { get; set; }

        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied first so a subscriber removed between the check and the call
            // cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion


        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set before Close, so it is already true once the window has closed.
            ImportClicked = true;
            Close();
        }
    }
}
