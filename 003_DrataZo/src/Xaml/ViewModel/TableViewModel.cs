using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using DrataZo.Tables;
using DrataZo.Undo;

namespace DrataZo.Xaml.ViewModel
{
    /// <summary>
    /// The table editor's view of one TableWrapper: its size, a DataTable copy of its cells for the
    /// grid and its row titles. Every change goes to the wrapper first; the copy is then rebuilt.
    /// The engine's tables are not undoable, so a change only marks the project changed.
    /// </summary>
    public class TableViewModel : INotifyPropertyChanged
    {
        private readonly TableWrapper m_tableWrapper;
        private DataTable m_dataTable;
        private List<string> m_rowNames;

        public TableViewModel(TableWrapper tableWrapper)
        {
            m_tableWrapper = tableWrapper;
            Rebuild();
        }

        #region Properties

        public TableWrapper TableWrapper
        {
            get { return m_tableWrapper; }
        }

        public int NumberOfRows
        {
            get { return m_tableWrapper.RowCount; }
            set
            {
                if (value == NumberOfRows)
                    return;
                m_tableWrapper.SetNumberOfRows(value);
                Changed("NumberOfRows");
            }
        }

        public int NumberOfColumns
        {
            get { return m_tableWrapper.ColumnCount; }
            set
            {
                if (value == NumberOfColumns)
                    return;
                m_tableWrapper.SetNumberOfColumns(value);
                Changed("NumberOfColumns");
            }
        }

        /// <summary>
        /// One DataColumn a table column, in order, named Column1, Column2… with the column title as
        /// its Caption. Boolean columns hold bools (the grid shows check boxes), the others text.
        /// </summary>
        public DataTable DataTable
        {
            get { return m_dataTable; }
        }

        /// <summary>
        /// The row titles, by row index.
        /// </summary>
        public List<string> RowNames
        {
            get { return m_rowNames; }
        }

        #endregion

        public bool HasFlag(TableFlags flag)
        {
            return m_tableWrapper.HasFlag(flag);
        }

        /// <summary>
        /// True when a cell of the row differs from its column's default value; false for an index
        /// outside the table.
        /// </summary>
        public bool RowOccupied(int row)
        {
            if (row < 0 || row >= NumberOfRows)
                return false;
            for (int col = 0; col < NumberOfColumns; ++col)
            {
                if (CellOccupied(row, col))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True when a cell of the column differs from the column's default value; false for an
        /// index outside the table.
        /// </summary>
        public bool ColumnOccupied(int col)
        {
            if (col < 0 || col >= NumberOfColumns)
                return false;
            for (int row = 0; row < NumberOfRows; ++row)
            {
                if (CellOccupied(row, col))
                    return true;
            }
            return false;
        }

        private bool CellOccupied(int row, int col)
        {
            return m_tableWrapper.CellValue(row, col) != m_tableWrapper.ColumnDefaultValue(col);
        }

        public void InsertRow(int row)
        {
            m_tableWrapper.AddRowAtIndex(row);
            Changed("NumberOfRows");
        }

        public void RemoveRow(int row)
        {
            m_tableWrapper.RemoveRowAtIndex(row);
            Changed("NumberOfRows");
        }

        public void InsertColumn(int col)
        {
            m_tableWrapper.AddColumnAtIndex(col);
            Changed("NumberOfColumns");
        }

        public void RemoveColumn(int col)
        {
            m_tableWrapper.RemoveColumnAtIndex(col);
            Changed("NumberOfColumns");
        }

        /// <summary>
        /// Replaces the table with the file's contents. With columnTypesInData the line after the
        /// titles names each column's type; otherwise every column gets columnType.
        /// </summary>
        public void ImportCSV(string fileName, ColumnType columnType, bool columnTypesInData, bool importRowTitles, bool importColumnTitles)
        {
            m_tableWrapper.LoadCSV(fileName, columnType, columnTypesInData, importColumnTitles, importRowTitles);
            Changed("NumberOfRows");
            Changed("NumberOfColumns");
        }

        public void ExportCSV(string fileName, bool exportColumnTypes, bool exportColumnTitles, bool exportRowTitles)
        {
            m_tableWrapper.ExportCSV(fileName, exportColumnTypes, exportColumnTitles, exportRowTitles);
        }

        public void SetColumnType(int col, ColumnType type)
        {
            m_tableWrapper.SetColumnType(col, type);
            Changed("DataTable");
        }

        /// <summary>
        /// Whether text can be stored in the column: integer and real (or angle) columns take
        /// invariant-culture numbers, the others any text.
        /// </summary>
        public bool IsDataValid(int col, string text)
        {
            int intValue;
            double realValue;
            switch (m_tableWrapper.ColumnType(col))
            {
                case ColumnType.CTYPE_INT:
                    return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue);
                case ColumnType.CTYPE_REAL:
                case ColumnType.CTYPE_ANGLE:
                    return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out realValue);
                default:
                    return true;
            }
        }

        public bool SetCellValue(int row, int col, string text)
        {
            UndoManager.IsDirty = true;
            return m_tableWrapper.SetCellValue(row, col, text);
        }

        private void Rebuild()
        {
            var dataTable = new DataTable();
            int columns = NumberOfColumns;
            for (int col = 0; col < columns; ++col)
            {
                bool isBool = m_tableWrapper.ColumnType(col) == ColumnType.CTYPE_BOOL;
                var column = dataTable.Columns.Add("Column" + (col + 1), isBool ? typeof(bool) : typeof(string));
                column.Caption = m_tableWrapper.ColumnTitle(col);
            }

            var rowNames = new List<string>();
            for (int row = 0; row < NumberOfRows; ++row)
            {
                var values = new object[columns];
                for (int col = 0; col < columns; ++col)
                {
                    string value = m_tableWrapper.CellValue(row, col);
                    if (dataTable.Columns[col].DataType == typeof(bool))
                        values[col] = value != "0";
                    else
                        values[col] = value;
                }
                dataTable.Rows.Add(values);
                rowNames.Add(m_tableWrapper.RowTitle(row));
            }

            m_dataTable = dataTable;
            m_rowNames = rowNames;
        }

        private void Changed(string propertyName)
        {
            UndoManager.IsDirty = true;
            Rebuild();
            OnPropertyChanged(propertyName);
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
