/*
 * Wraps a table that lives inside a native library, identified by a numeric handle that
 * createTable returns and that every private extern call takes as its first argument. The public
 * members translate between .NET types and the library: enums go across as int codes, strings go
 * in as UTF-16 pointers and come back through Marshal.PtrToStringUni, and most calls catch any
 * exception, write it to the console and return a fallback such as -1, false or an empty string.
 * Loading, saving and CSV export read or write the file text on the managed side with StreamReader
 * and StreamWriter, and pass the whole text to or from the library. Name changes are checked for
 * length and for case-insensitive uniqueness against the tables of ProjectManager.Instance.Game,
 * and are copied to the matching game attribute when Id is set. Mutating members raise
 * PropertyChanged for Name, RowCount or ColumnCount so bound views refresh, and Dispose or the
 * finalizer destroys the native table once.
 */
using System;
using System.IO;
using System.Windows;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Globalization;
using DrataZo.GameObjects;
using DrataZo.Utility;

namespace DrataZo.Tables
{
    public class TableWrapper : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Library file name shared by every DllImport below; it is resolved when the first extern
        /// is called, so a missing library surfaces as an exception inside the try blocks of the
        /// public wrappers.
        /// </summary>
        private const string TABLE_DLL = "GSEngine.dll";
        /// <summary>
        /// Name length limit in UTF-16 code units, enforced by the Name setter; the warning text
        /// there spells out 96 separately, so both must change together.
        /// </summary>
        private const int MAX_NAME_LENGTH = 96;

        /// <summary>
        /// Every import uses the C calling convention and takes the handle from createTable as its
        /// first argument; bool results marked I1 are read as a single byte.
        /// </summary>
        [DllImport(TABLE_DLL, EntryPoint = "ext_createTable", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint createTable();

        [DllImport(TABLE_DLL, EntryPoint = "ext_destroyTable", CallingConvention = CallingConvention.Cdecl)]
        private static extern void destroyTable(uint handle);

        [DllImport(TABLE_DLL, EntryPoint = "ext_addColumnAtIndex", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool addColumnAtIndex(uint handle, int index, ColumnType columnType);

        [DllImport(TABLE_DLL, EntryPoint = "ext_removeColumnAtIndex", CallingConvention = CallingConvention.Cdecl)]
        private static extern void removeColumnAtIndex(uint handle, int index);

        [DllImport(TABLE_DLL, EntryPoint = "ext_addRowAtIndex", CallingConvention = CallingConvention.Cdecl)]
        private static extern void addRowAtIndex(uint handle, int index);

        [DllImport(TABLE_DLL, EntryPoint = "ext_removeRowAtIndex", CallingConvention = CallingConvention.Cdecl)]
        private static extern void removeRowAtIndex(uint handle, int index);

        [DllImport(TABLE_DLL, EntryPoint = "ext_reorderColumns", CallingConvention = CallingConvention.Cdecl)]
        private static extern void reorderColumns(uint handle, int oldIndex, int newIndex);

        [DllImport(TABLE_DLL, EntryPoint = "ext_columnReadOnly", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool columnReadOnly(uint handle, int index);

        [DllImport(TABLE_DLL, EntryPoint = "ext_setColumnReadOnly", CallingConvention = CallingConvention.Cdecl)]
        private static extern void setColumnReadOnly(uint handle, int index, [MarshalAs(UnmanagedType.I1)] bool readOnly);

        /// <summary>
        /// Strings cross as null-terminated UTF-16 pointers (LPWStr), so managed text reaches the
        /// library without a code-page conversion.
        /// </summary>
        [DllImport(TABLE_DLL, EntryPoint = "ext_loadTable", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool loadTable(uint handle, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.I1)] bool androidAsset = false);

        [DllImport(TABLE_DLL, EntryPoint = "ext_loadTableWithBuffer", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool loadTableWithBuffer(uint handle, [MarshalAs(UnmanagedType.LPWStr)] string buffer);

        [DllImport(TABLE_DLL, EntryPoint = "ext_saveTable", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool saveTable(uint handle, [MarshalAs(UnmanagedType.LPWStr)] string fileName = "", bool bJSON = false);

        [DllImport(TABLE_DLL, EntryPoint = "ext_loadCSV", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool loadCSV(uint handle, [MarshalAs(UnmanagedType.LPWStr)] string fileName);

        [DllImport(TABLE_DLL, EntryPoint = "ext_importCSV", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void importCSV(uint handle, [MarshalAs(UnmanagedType.LPWStr)] string csvString, int columnTypes, bool columnTypesInData, bool importColumnLabels, bool importRowLabels);

        [DllImport(TABLE_DLL, EntryPoint = "ext_exportCSV", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void exportCSV(uint handle, [MarshalAs(UnmanagedType.LPWStr)] string fileName);

        /// <summary>
        /// Functions returning IntPtr hand back a pointer to UTF-16 text; the public wrappers copy
        /// it into a managed string with Marshal.PtrToStringUni, which yields null for a zero
        /// pointer.
        /// </summary>
        [DllImport(TABLE_DLL, EntryPoint = "ext_createCSV", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr createCSV(uint handle, bool exportColumnTypes, bool exportColumnLabels, bool exportRowLabels);

        [DllImport(TABLE_DLL, EntryPoint = "ext_numberOfRows", CallingConvention = CallingConvention.Cdecl)]
        private static extern int numberOfRows(uint handle);

        [DllImport(TABLE_DLL, EntryPoint = "ext_numberOfColumns", CallingConvention = CallingConvention.Cdecl)]
        private static extern int numberOfColumns(uint handle);

        [DllImport(TABLE_DLL, EntryPoint = "ext_setNumberOfRows", CallingConvention = CallingConvention.Cdecl)]
        private static extern void setNumberOfRows(uint handle, int rows);

        [DllImport(TABLE_DLL, EntryPoint = "ext_setNumberOfColumns", CallingConvention = CallingConvention.Cdecl)]
        private static extern void setNumberOfColumns(uint handle, int cols);

        [DllImport(TABLE_DLL, EntryPoint = "ext_isLoaded", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool isLoaded(uint handle);

        [DllImport(TABLE_DLL, EntryPoint = "ext_reset", CallingConvention = CallingConvention.Cdecl)]
        private static extern void reset(uint handle);

        [DllImport(TABLE_DLL, EntryPoint = "ext_cellStringValue", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr cellStringValue(uint handle, int row, int col);

        [DllImport(TABLE_DLL, EntryPoint = "ext_cellIntValue", CallingConvention = CallingConvention.Cdecl)]
        private static extern int cellIntValue(uint handle, int row, int col);

        [DllImport(TABLE_DLL, EntryPoint = "ext_cellRealValue", CallingConvention = CallingConvention.Cdecl)]
        private static extern double cellRealValue(uint handle, int row, int col);

        [DllImport(TABLE_DLL, EntryPoint = "ext_setColumnType", CallingConvention = CallingConvention.Cdecl)]
        private static extern void setColumnType(uint handle, int col, int type);

        [DllImport(TABLE_DLL, EntryPoint = "ext_columnType", CallingConvention = CallingConvention.Cdecl)]
        private static extern int columnType(uint handle, int col);

        [DllImport(TABLE_DLL, EntryPoint = "ext_columnTypeName", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr columnTypeName(uint handle, int type);

        /// <summary>
        /// The three setCellValue declarations share one managed name but bind to separate entry
        /// points; overload resolution on the value's type (string, int or double) picks the native
        /// function at compile time. Only the string form is reached from SetCellValue.
        /// </summary>
        [DllImport(TABLE_DLL, EntryPoint = "ext_setStringCellValue", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool setCellValue(uint handle, int row, int col, [MarshalAs(UnmanagedType.LPWStr)] string value);

        [DllImport(TABLE_DLL, EntryPoint = "ext_setIntCellValue", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool setCellValue(uint handle, int row, int col, int value);

        [DllImport(TABLE_DLL, EntryPoint = "ext_setRealCellValue", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool setCellValue(uint handle, int row, int col, double value);

        [DllImport(TABLE_DLL, EntryPoint = "ext_columnTitle", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr columnTitle(uint handle, int col);

        [DllImport(TABLE_DLL, EntryPoint = "ext_setColumnTitle", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void setColumnTitle(uint handle, int col, [MarshalAs(UnmanagedType.LPWStr)] string title);

        [DllImport(TABLE_DLL, EntryPoint = "ext_rowTitle", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr rowTitle(uint handle, int row);

        [DllImport(TABLE_DLL, EntryPoint = "ext_setRowTitle", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void setRowTitle(uint handle, int row, [MarshalAs(UnmanagedType.LPWStr)] string title);

        [DllImport(TABLE_DLL, EntryPoint = "ext_findRowNumberByName", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int findRowNumberByName(uint handle, [MarshalAs(UnmanagedType.LPWStr)] string title);

        [DllImport(TABLE_DLL, EntryPoint = "ext_findColumnNumberByName", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int findColumnNumberByName(uint handle, [MarshalAs(UnmanagedType.LPWStr)] string title);

        [DllImport(TABLE_DLL, EntryPoint = "ext_setTableName", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern void setTableName(uint handle, [MarshalAs(UnmanagedType.LPWStr)] string tableName);

        [DllImport(TABLE_DLL, EntryPoint = "ext_tableName", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr tableName(uint handle);

        [DllImport(TABLE_DLL, EntryPoint = "ext_flags", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint flags(uint handle);

        [DllImport(TABLE_DLL, EntryPoint = "ext_setFlags", CallingConvention = CallingConvention.Cdecl)]
        private static extern void setFlags(uint handle, uint flags);

        [DllImport(TABLE_DLL, EntryPoint = "ext_tableType", CallingConvention = CallingConvention.Cdecl)]
        private static extern int tableType(uint handle);

        [DllImport(TABLE_DLL, EntryPoint = "ext_setTableType", CallingConvention = CallingConvention.Cdecl)]
        private static extern void setTableType(uint handle, int type);

        [DllImport(TABLE_DLL, EntryPoint = "ext_tableSkew", CallingConvention = CallingConvention.Cdecl)]
        private static extern int tableSkew(uint handle);

        [DllImport(TABLE_DLL, EntryPoint = "ext_setTableSkew", CallingConvention = CallingConvention.Cdecl)]
        private static extern void setTableSkew(uint handle, int type);

        [DllImport(TABLE_DLL, EntryPoint = "ext_getFileStream", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr getFileStream(uint handle);

        [DllImport(TABLE_DLL, EntryPoint = "ext_getFileStreamJSON", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr getFileStreamJSON(uint handle);

        [DllImport(TABLE_DLL, EntryPoint = "ext_columnDefaultValue", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr columnDefaultValue(uint handle, int col);

        /// <summary>
        /// Table identifier from createTable; it is assigned only in the constructors, and Dispose
        /// passes it to destroyTable.
        /// </summary>
        private uint m_handle;
        /// <summary>
        /// Optional key into ProjectManager.Instance.Game.Attributes; when set, SetTableName copies
        /// each new table name to that attribute.
        /// </summary>
        private string m_Id;
        /// <summary>
        /// Guards Dispose(bool) so destroyTable runs at most once per instance, whether reached
        /// from Dispose or from the finalizer.
        /// </summary>
        private bool m_disposed;

        /// <summary>
        /// Creates an empty unnamed native table, then stores type and skew through the properties,
        /// which forward them to the library as int codes.
        /// </summary>
        public TableWrapper(TableType type = TableType.TTYPE_DEFAULT, TableSkew skew = TableSkew.TSKEW_GENERAL)
        {
            m_disposed = false;
            m_handle = createTable();

            TableType = type;
            TableSkew = skew;
        }

        /// <summary>
        /// Same as the type-and-skew constructor, but sets Name through its validating setter
        /// first, so a long name is truncated and a duplicate name shows a message box and is not
        /// applied.
        /// </summary>
        public TableWrapper(string name, TableType type = TableType.TTYPE_DEFAULT, TableSkew skew = TableSkew.TSKEW_GENERAL)
        {
            m_disposed = false;
            m_handle = createTable();
            Name = name;

            TableType = type;
            TableSkew = skew;
        }

         public TableWrapper(string name, string id, TableType type = TableType.TTYPE_DEFAULT, TableSkew skew = TableSkew.TSKEW_GENERAL)
        {
            m_disposed = false;
            m_handle = createTable();
            // Name is assigned before Id, so the attribute sync inside SetTableName sees a null Id
            // and skips; construction does not rename the attribute.
            Name = name;
            Id = id;

            TableType = type;
            TableSkew = skew;
        }

        /// <summary>
        /// Destroys the native table, then tells the GC not to run the finalizer, which would
        /// otherwise call Dispose(false) later and stop at the m_disposed guard.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not consulted: both paths release only the native table, since the
        /// instance holds no disposable managed objects of its own.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            destroyTable(m_handle);

            m_disposed = true;
        }

        /// <summary>
        /// Releases the native table when the GC finalizes a wrapper that was never disposed.
        /// </summary>
        ~TableWrapper()
        {
            Dispose(false);
        }

        #region Properties

        /// <summary>
        /// Reads the name live from the library through TableName, so a name written directly with
        /// SetTableName is visible here too.
        /// </summary>
        public string Name
        {
            get
            {
                return TableName();
            }
            set
            {
                // A null value throws NullReferenceException here, and nothing in the setter
                // catches it. Example: a 100-character name is cut to its first 96 characters and
                // a warning is shown before the uniqueness check runs on the shortened value.
                if (value.Length > MAX_NAME_LENGTH)
                {
                    value = value.Substring(0, MAX_NAME_LENGTH);
                    MessageBox.Show(
                        messageBoxText: DrataZo.Utility.UtilityMethods.ToLocalizedString("The table name was truncated due to a limit of 96 characters."), 
                        caption: DrataZo.Utility.UtilityMethods.ToLocalizedString("Warning"), 
                        button: MessageBoxButton.OK, 
                        icon: MessageBoxImage.Exclamation);
                }
                
                // Compares against every table of the current game, ignoring case; if this table
                // is itself in that list, assigning its current name again, or the same name in
                // other letter case, is reported as a conflict.
                if (IsTableNameValid(value) == false)
                {
                    var msg = DrataZo.Utility.UtilityMethods.ToLocalizedString("Table names must be unique.");
                    MessageBox.Show(
                        messageBoxText: msg, 
                        caption: DrataZo.Utility.UtilityMethods.ToLocalizedString("Naming Conflict"), 
                        button: MessageBoxButton.OK, 
                        icon: MessageBoxImage.Hand);
                    // On conflict nothing is written and no PropertyChanged is raised, so bindings
                    // keep showing the old name.
                    return; 
                }

                // SetTableName also renames the linked attribute when Id is set.
                SetTableName(value);

                OnPropertyChanged("Name");
            }
        }

        public string Id
        {
            get { return m_Id; }
            set { m_Id = value; }
        }

        /// <summary>
        /// True when the TABLE_PERMANENT bit is clear. Flags returns 0 when the native call fails,
        /// so a failure reads as renamable.
        /// </summary>
        public bool CanRename { get { return ((Flags() & (uint)TableFlags.TABLE_PERMANENT) == 0); } }

        /// <summary>
        /// Casts the library's int code to the enum without range checking, so an undefined code
        /// yields an unnamed enum value; an exception during the call falls back to TTYPE_DEFAULT.
        /// </summary>
        public TableType TableType
        {
            get
            {
                try
                {
                    return (TableType)tableType(m_handle);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0} Exception caught.", ex);
                    return TableType.TTYPE_DEFAULT;
                }
            }
            // Writes go straight to the library and raise no PropertyChanged.
            set
            {
                try
                {
                    setTableType(m_handle, (int)value);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0} Exception caught.", ex);
                }
            }
        }

        /// <summary>
        /// Mirrors TableType: the int code is cast without a range check, TSKEW_GENERAL is returned
        /// on failure, and setting raises no change notification.
        /// </summary>
        public TableSkew TableSkew
        {
            get
            {
                try
                {
                    return (TableSkew)tableSkew(m_handle);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0} Exception caught.", ex);
                    return TableSkew.TSKEW_GENERAL;
                }
            }
            set
            {
                try
                {
                    setTableSkew(m_handle, (int)value);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("{0} Exception caught.", ex);
                }
            }
        }

        /// <summary>
        /// Returns false only when some table in the current game has a native name equal to name
        /// under a case-insensitive comparison, e.g. "Loot" against "LOOT"; with no open game or no
        /// table list every name is accepted.
        /// </summary>
        public static bool IsTableNameValid(string name)
        {
            var dup = false;

            // Static, so it reads the global project rather than any instance; the Name setter
            // calls it before applying a name.
            var game = ProjectManager.Instance.Game;
            if (game == null || game.Tables == null)
                return true;

            foreach (TableWrapper table in game.Tables)
            {
                // Reads each table's stored name with TableName() rather than through the Name
                // property, and the loop stops at the first match.
                if (String.Compare(table.TableName(), name, ignoreCase: true) == 0)
                {
                    dup = true;
                    break;
                }
            }

            return !dup;
        }
        #endregion

        #region API

        /// <summary>
        /// RowCount and ColumnCount are the property names raised by the mutating methods; each
        /// read asks the library again, and a failed call shows -1.
        /// </summary>
        public int RowCount
        {
            get { return NumberOfRows(); }
        }

        public int ColumnCount
        {
            get { return NumberOfColumns(); }
        }

        /// <summary>
        /// New columns are always created as CTYPE_STRING; call SetColumnType afterward for another
        /// type. The native bool result is not passed on, and ColumnCount is raised whenever the
        /// call does not throw.
        /// </summary>
        public void AddColumnAtIndex(int index)
        {
            try
            {
                addColumnAtIndex(m_handle, index, DrataZo.Tables.ColumnType.CTYPE_STRING);
                OnPropertyChanged("ColumnCount");
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        /// <summary>
        /// Raises ColumnCount after the native call returns without an exception; checking that
        /// index is in range is left to the library.
        /// </summary>
        public void RemoveColumnAtIndex(int index)
        {
            try
            {
                removeColumnAtIndex(m_handle, index);
                OnPropertyChanged("ColumnCount");
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        /// <summary>
        /// Inserts a row at index and raises RowCount; SetNumberOfRows grows a table by calling
        /// this once per new row at the end position.
        /// </summary>
        public void AddRowAtIndex(int index)
        {
            try
            {
                addRowAtIndex(m_handle, index);
                OnPropertyChanged("RowCount");
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        /// <summary>
        /// Removes the row at index and raises RowCount; SetNumberOfRows shrinks a table by calling
        /// this on the last row each time.
        /// </summary>
        public void RemoveRowAtIndex(int index)
        {
            try
            {
                removeRowAtIndex(m_handle, index);
                OnPropertyChanged("RowCount");
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        /// <summary>
        /// The column count does not change, so no notification is raised.
        /// </summary>
        public void ReorderColumns(int oldIndex, int newIndex)
        {
            try
            {
                reorderColumns(m_handle, oldIndex, newIndex);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        /// <summary>
        /// False also stands for a failed call, so a failure and an editable column look the same
        /// to callers.
        /// </summary>
        public bool ColumnReadOnly(int index)
        {
            try
            {
                return columnReadOnly(m_handle, index);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return false;
            }
        }

        public void SetColumnReadOnly(int index, bool readOnly)
        {
            try
            {
                setColumnReadOnly(m_handle, index, readOnly);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        /// <summary>
        /// Reads the whole file into memory with StreamReader (which honors a byte order mark and
        /// otherwise decodes UTF-8) and passes the text to loadTableWithBuffer instead of giving
        /// the library the path. Both count notifications are raised even when the library reports
        /// false. A missing or unreadable file throws before the library is called, and the method
        /// returns false.
        /// </summary>
        public bool LoadTable(string fileName)
        {
            try
            {
                var sr = new StreamReader(fileName);
                var result = loadTableWithBuffer(m_handle, buffer: sr.ReadToEnd());
                sr.Close();

                OnPropertyChanged("ColumnCount");
                OnPropertyChanged("RowCount");

                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return false;
            }
        }

        /// <summary>
        /// Serializes on the library side through GetFileStream or GetFileStreamJSON and writes
        /// that text plus a trailing newline, overwriting any existing file. The result is true
        /// whenever the file write succeeds, even if serialization returned an empty string. With
        /// the default empty fileName the StreamWriter constructor throws ArgumentException, so the
        /// call logs and returns false.
        /// </summary>
        public bool SaveTable(string fileName = "", bool bJSON = false)
        {
            try
            {
                var sr = new StreamWriter(fileName);
                if (bJSON)
                    sr.WriteLine(GetFileStreamJSON());
                else
                    sr.WriteLine(GetFileStream());
                sr.Close();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return false;
            }
        }

        /// <summary>
        /// Like LoadTable but through importCSV, which returns no result, so true only means the
        /// file was read and no exception occurred. columnTypes is passed as its int code and the
        /// three bools are passed through unchanged.
        /// </summary>
        public bool LoadCSV(string fileName, ColumnType columnTypes, bool columnTypesInData, bool importColumnLabels, bool importRowLabels)
        {
            try
            {
                var sr = new StreamReader(fileName);
                importCSV(m_handle, csvString: sr.ReadToEnd(), columnTypes: (int)columnTypes, columnTypesInData: columnTypesInData, importColumnLabels: importColumnLabels, importRowLabels: importRowLabels);
                sr.Close();

                OnPropertyChanged("ColumnCount");
                OnPropertyChanged("RowCount");

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return false;
            }
        }

        /// <summary>
        /// Same import as LoadCSV for text already in memory; failures are only logged, and the
        /// caller gets no success flag.
        /// </summary>
        public void ImportCSV(string csvString, ColumnType columnTypes, bool columnTypesInData, bool importColumnLabels, bool importRowLabels)
        {
            try
            {
                importCSV(m_handle, csvString: csvString, columnTypes: (int)columnTypes, columnTypesInData: columnTypesInData, importColumnLabels: importColumnLabels, importRowLabels: importRowLabels);

                OnPropertyChanged("ColumnCount");
                OnPropertyChanged("RowCount");
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        /// <summary>
        /// The CSV text is built by createCSV and written with Write, so unlike SaveTable no
        /// trailing newline is added; a zero pointer becomes null, which writes nothing and leaves
        /// an empty file.
        /// </summary>
        public void ExportCSV(string fileName, bool exportColumnTypes, bool exportColumnLabels, bool exportRowLabels)
        {
            try
            {
                var sr = new StreamWriter(fileName);
                sr.Write(Marshal.PtrToStringUni(createCSV(m_handle, exportColumnTypes, exportColumnLabels, exportRowLabels)));
                sr.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        /// <summary>
        /// -1 signals that the native call threw, so callers comparing against a count should check
        /// for it.
        /// </summary>
        public int NumberOfRows()
        {
            try
            {
                return numberOfRows(m_handle);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return -1;
            }
        }

        public int NumberOfColumns()
        {
            try
            {
                return numberOfColumns(m_handle);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return -1;
            }
        }

        /// <summary>
        /// Walks the count one row at a time from the current count toward rows. Example: with 3
        /// rows and rows = 5, rows are added at 3 and 4 and j stops at 5; with 3 rows and rows = 1,
        /// rows 2 then 1 are removed. At most one loop runs for any input, and each step raises
        /// RowCount before the final notification, which is raised even when the count already
        /// matches.
        /// </summary>
        public void SetNumberOfRows(int rows)
        {
            try
            {
                var j = NumberOfRows();
                for (; j < rows; ++j)
                    AddRowAtIndex(j);
                for (; j > rows; --j)
                    RemoveRowAtIndex(j - 1);
                OnPropertyChanged("RowCount");
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        /// <summary>
        /// Unlike SetNumberOfRows, the column count is changed in one native call.
        /// </summary>
        public void SetNumberOfColumns(int cols)
        {
            try
            {
                setNumberOfColumns(m_handle, cols);
                OnPropertyChanged("ColumnCount");
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        public bool IsLoaded()
        {
            try
            {
                return isLoaded(m_handle);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return false;
            }
        }

        /// <summary>
        /// Raises no notification, so bound counts and names are not refreshed by this call.
        /// </summary>
        public void Reset()
        {
            try
            {
                reset(m_handle);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        /// <summary>
        /// Picks the typed native getter from the column's type and formats numbers with the
        /// invariant culture, so 2.5 comes back as "2.5" even where the UI culture uses a comma.
        /// Bool columns come back as the integer text of the stored value. Types not listed, and
        /// any exception, give an empty string.
        /// </summary>
        public string CellValue(int row, int col)
        {
            try
            {
                // ColumnType here is the method of this class; the enum is written out in full as
                // DrataZo.Tables.ColumnType to keep it apart from the method of the same name.
                switch (ColumnType(col))
                {
                    case DrataZo.Tables.ColumnType.CTYPE_INT:
                    case DrataZo.Tables.ColumnType.CTYPE_BOOL:
                        var pi = cellIntValue(m_handle, row, col);
                        return pi.ToString(CultureInfo.InvariantCulture);

                    case DrataZo.Tables.ColumnType.CTYPE_REAL:
                    case DrataZo.Tables.ColumnType.CTYPE_ANGLE:
                        double pf = cellRealValue(m_handle, row, col);
                        return pf.ToString(CultureInfo.InvariantCulture);

                    case DrataZo.Tables.ColumnType.CTYPE_NOT_DEFINED:
                    case DrataZo.Tables.ColumnType.CTYPE_STRING:
                    case DrataZo.Tables.ColumnType.CTYPE_IMAGE:
                    case DrataZo.Tables.ColumnType.CTYPE_SOUND:
                        // String-like columns, including an undefined type, read the raw text; a
                        // zero pointer gives null.
                        return Marshal.PtrToStringUni(cellStringValue(m_handle, row, col));
                    default:
                        return "";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return "";
            }
        }

        public void SetColumnType(int col, ColumnType type)
        {
            try
            {
                setColumnType(m_handle, col, (int)type);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        /// <summary>
        /// CTYPE_NOT_DEFINED is the failure value, and CellValue then reads the cell as text.
        /// </summary>
        public ColumnType ColumnType(int col)
        {
            try
            {
                return (ColumnType)columnType(m_handle, col);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return DrataZo.Tables.ColumnType.CTYPE_NOT_DEFINED;
            }
        }

        /// <summary>
        /// Takes a type code, not a column index, and returns the library's display name for it.
        /// </summary>
        public string ColumnTypeName(int type)
        {
            try
            {
                return Marshal.PtrToStringUni(columnTypeName(m_handle, type));
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return "";
            }
        }

        /// <summary>
        /// Always sends text through the string entry point, whatever the column type; the
        /// library's bool is returned as is, and false also stands for an exception.
        /// </summary>
        public bool SetCellValue(int row, int col, string value)
        {
            try
            {
                return setCellValue(m_handle, row, col, value);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return false;
            }
        }

        /// <summary>
        /// Titles, names, file streams and default values below follow one pattern: copy the native
        /// UTF-16 result into a managed string, and return an empty string if the call throws.
        /// </summary>
        public string ColumnTitle(int col)
        {
            try
            {
                return Marshal.PtrToStringUni(columnTitle(m_handle, col));
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return "";
            }
        }

        public void SetColumnTitle(int col, string title)
        {
            try
            {
                setColumnTitle(m_handle, col, title);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        public string RowTitle(int row)
        {
            try
            {
                return Marshal.PtrToStringUni(rowTitle(m_handle, row));
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return "";
            }
        }

        public void SetRowTitle(int row, string title)
        {
            try
            {
                setRowTitle(m_handle, row, title);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        /// <summary>
        /// Returns the library's result unchanged, or -1 when the call throws.
        /// </summary>
        public int FindRowNumberByName(string title)
        {
            try
            {
                return findRowNumberByName(m_handle, title);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return -1;
            }
        }

        public int FindColumnNumberByName(string title)
        {
            try
            {
                return findColumnNumberByName(m_handle, title);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return -1;
            }
        }

        /// <summary>
        /// Writes the name without the length and uniqueness checks of the Name setter and raises
        /// no PropertyChanged, so user edits should go through Name.
        /// </summary>
        public void SetTableName(string tableName)
        {
            try
            {
                // The native name is written first, so a failure in the attribute sync below, such
                // as a null Game, is logged but does not undo the rename.
                setTableName(m_handle, tableName);

                // Sync attribute's name with table name
                if (Id != null)
                    if (ProjectManager.Instance.Game.Attributes[Id] != null)
                        ProjectManager.Instance.Game.Attributes[Id].Name = tableName;
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        public string TableName()
        {
            try
            {
                return Marshal.PtrToStringUni(tableName(m_handle));
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return "";
            }
        }

        /// <summary>
        /// Returns 0 on failure, which reads as no flags set.
        /// </summary>
        public uint Flags()
        {
            try
            {
                return flags(m_handle);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return 0;
            }
        }

        public void SetFlags(uint flags)
        {
            try
            {
                setFlags(m_handle, flags);
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
            }
        }

        /// <summary>
        /// Read-modify-write of the whole flag word through two library calls. Example: flags 0101
        /// with flag 0010 and set true gives 0111; with flag 0100 and set false gives 0001.
        /// </summary>
        public void ChangeFlag(TableFlags flag, bool set)
        {
            if (set == true)
            {
                SetFlags(Flags() | (uint)flag);
            }
            else
            {
                SetFlags(Flags() & ~(uint)flag);
            }
        }

        /// <summary>
        /// True when any bit of flag is set, so a flag value with several bits counts as present if
        /// only one of them is.
        /// </summary>
        public bool HasFlag(TableFlags flag)
        {
            return ((Flags() & (uint)flag) != 0);
        }

        /// <summary>
        /// Returns the serialized table text that SaveTable writes; an empty string stands for
        /// failure.
        /// </summary>
        public string GetFileStream()
        {
            try
            {
                return Marshal.PtrToStringUni(getFileStream(m_handle));
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return "";
            }
        }

        /// <summary>
        /// JSON form of the serialized table, used by SaveTable when bJSON is true; an empty string
        /// stands for failure.
        /// </summary>
        public string GetFileStreamJSON()
        {
            try
            {
                return Marshal.PtrToStringUni(getFileStreamJSON(m_handle));
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return "";
            }
        }

        /// <summary>
        /// Returns the column's default value as text, whatever the column type.
        /// </summary>
        public string ColumnDefaultValue(int col)
        {
            try
            {
                return Marshal.PtrToStringUni(columnDefaultValue(m_handle, col));
            }
            catch (Exception ex)
            {
                Console.WriteLine("{0} Exception caught.", ex);
                return "";
            }
        }

        #endregion API

        #region OnPropertyChanged

        /// <summary>
        /// Raised with the names Name, RowCount and ColumnCount only; setters such as TableType,
        /// TableSkew and SetFlags do not notify.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The delegate is copied to a local first, so a subscriber removed on another thread
        /// between the null check and the call cannot cause a NullReferenceException.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
