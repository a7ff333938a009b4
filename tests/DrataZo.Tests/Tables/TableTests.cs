/*
 * Drives tables through TableWrapper and the TableViewModel built on it, checking what the view
 * model reports back and what it writes into the wrapper. NewTable records every table it makes,
 * so Dispose can release them all, and the CSV path is deleted at the end. The UndoManager test
 * depends on shared state, so the collection attribute keeps these tests from running in parallel
 * with the others in it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DrataZo.Tables;
using DrataZo.Undo;
using DrataZo.Xaml.ViewModel;
using Xunit;

namespace DrataZo.Tests.Tables
{
    /// <summary>
    /// Tables through the project's own TableWrapper and TableViewModel, with the engine stand-in
    /// (libGSEngine.so) beside the assemblies. Names are left alone: the Name setter and the name check
    /// reach MessageBox and the open Game, which Mono can't load.
    /// </summary>
    [Collection("UndoManager")]
    public class TableTests : IDisposable
    {
        /// <summary>
        /// The list lets Dispose release every wrapper, even when an assertion fails partway
        /// through a test.
        /// </summary>
        private readonly List<TableWrapper> m_tables = new List<TableWrapper>();
        private readonly string m_file = Path.Combine(Path.GetTempPath(), "table-" + Guid.NewGuid().ToString("N") + ".csv");

        public void Dispose()
        {
            m_tables.ForEach(t => t.Dispose());
            File.Delete(m_file);
        }

        private TableWrapper NewTable(int rows, int cols)
        {
            var table = new TableWrapper();
            m_tables.Add(table);
            table.SetNumberOfColumns(cols);
            table.SetNumberOfRows(rows);
            return table;
        }

        [Fact]
        public void OnlyPermanentTablesCannotBeRenamed()
        {
            var table = NewTable(1, 1);
            Assert.True(table.CanRename);
            // The flags combine with |, so one call sets both; neither of them blocks renaming.
            table.ChangeFlag(TableFlags.TABLE_FIXED_FRAMEWORK | TableFlags.TABLE_WRITABLE, true);
            Assert.True(table.CanRename);
            table.ChangeFlag(TableFlags.TABLE_PERMANENT, true);
            Assert.False(table.CanRename);
        }

        [Fact]
        public void CellsDifferingFromTheirColumnDefaultOccupyRowAndColumn()
        {
            var table = NewTable(3, 3);
            table.SetColumnType(1, ColumnType.CTYPE_INT);
            // The 0 in the int column matches its default, so row 0 stays unoccupied. The 7
            // occupies row 2 and column 1, and "text" in column 2 occupies row 1.
            table.SetCellValue(0, 1, "0");
            table.SetCellValue(2, 1, "7");
            table.SetCellValue(1, 2, "text");
            var model = new TableViewModel(table);

            Assert.False(model.RowOccupied(0));
            Assert.True(model.RowOccupied(1));
            Assert.True(model.RowOccupied(2));
            Assert.False(model.ColumnOccupied(0));
            Assert.True(model.ColumnOccupied(1));
            // An index of -1 (no selected row) and an index of 3, one past the last column, both
            // give false rather than an error.
            Assert.False(model.RowOccupied(-1));      // no selected row
            Assert.False(model.ColumnOccupied(3));
        }

        [Fact]
        public void SizeChangesReachTheTableAndRaiseTheBoundProperty()
        {
            var model = new TableViewModel(NewTable(4, 2));
            var raised = new List<string>();
            model.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            // Rows shrink from 4 to 2 and columns grow from 2 to 5; each setter raises its own
            // notification, in the order the setters run.
            model.NumberOfRows = 2;
            model.NumberOfColumns = 5;

            Assert.Equal(new[] { "NumberOfRows", "NumberOfColumns" }, raised);
            Assert.Equal(2, model.TableWrapper.RowCount);
            Assert.Equal(2, model.DataTable.Rows.Count);
            Assert.Equal(5, model.DataTable.Columns.Count);
        }

        [Fact]
        public void EditsMarkTheProjectChangedExceptWhileChangesAreIgnored()
        {
            var model = new TableViewModel(NewTable(2, 2));
            UndoManager.Clear();
            // The insert is not recorded inside the scope, so the project is still clean after
            // Clear; leaving the scope ends the ignoring for the edits below.
            using (UndoManager.IgnoreChanges())
            {
                model.InsertRow(0);
            }
            Assert.False(UndoManager.IsDirty);

            model.SetCellValue(0, 0, "x");
            Assert.True(UndoManager.IsDirty);

            // Clearing again shows that InsertRow marks the project dirty on its own, and not only
            // cell edits.
            UndoManager.Clear();
            model.InsertRow(0);
            Assert.True(UndoManager.IsDirty);
        }

        [Fact]
        public void CsvExportThenImportGivesBackTheTable()
        {
            var table = NewTable(2, 3);
            table.SetColumnType(1, ColumnType.CTYPE_REAL);
            table.SetColumnType(2, ColumnType.CTYPE_BOOL);
            // The comma in this title, the quotes in the row title and the newline in the cell
            // have to survive the CSV round trip.
            table.SetColumnTitle(0, "Name, full");
            table.SetColumnTitle(1, "Speed");
            table.SetRowTitle(1, "Second \"row\"");
            table.SetCellValue(0, 0, "two\nlines");
            table.SetCellValue(0, 1, "0.5");
            table.SetCellValue(1, 2, "True");
            new TableViewModel(table).ExportCSV(m_file, true, true, true);

            var model = new TableViewModel(NewTable(1, 1));
            // The target starts at 1×1 with CTYPE_NOT_DEFINED, yet column 1 comes back as REAL, so
            // the size and column types are taken from the file.
            model.ImportCSV(m_file, ColumnType.CTYPE_NOT_DEFINED, true, true, true);

            Assert.Equal(2, model.NumberOfRows);
            Assert.Equal(ColumnType.CTYPE_REAL, model.TableWrapper.ColumnType(1));
            Assert.Equal("Name, full", model.DataTable.Columns[0].Caption);
            Assert.Equal(new[] { "", "Second \"row\"" }, model.RowNames);
            Assert.Equal("two\nlines", model.DataTable.Rows[0][0]);
            Assert.Equal("0.5", model.DataTable.Rows[0][1]);
            // The bool column gives a boxed true, while the real column gives back the text "0.5".
            Assert.Equal(true, model.DataTable.Rows[1][2]);
            // "fast" is rejected in the real column 1 but accepted in column 0.
            Assert.False(model.IsDataValid(1, "fast"));
            Assert.True(model.IsDataValid(0, "fast"));
        }
    }
}
