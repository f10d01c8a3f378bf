/*
 * Keeps a virtual-mode DataGridView in step with data fetched through a browser. On each timer
 * tick, Synchronize reads the current link from DataLink, asks Browser for rows and columns,
 * rebuilds grid columns in place through SyncColumns and SyncColumn, and sets the row count. The
 * grid then pulls cell values on demand from the stored rows and columns and pushes edits back.
 * Column width, visibility and order come from a per-grid XML file or a default stream and are
 * saved back when they change. A snapshot of the visible cells decides whether the grid repaints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using TorteBex.Library;
using PrilaNo.Diagnostics;

namespace PrilaNo.Gui
{
    /// <summary>
    /// timer_Tick, overridden here, runs Synchronize; Control_ForSync and UpdateInterval_ForSync
    /// hand the grid and the interval to the base class.
    /// </summary>
    public class DataGridViewSynchronizer : ControlSynchronizer
    {
        TimeSpan _updateInterval;
        /// <summary>
        /// When false, saved layouts restore width and visibility but not display position.
        /// </summary>
        public bool ApplyDisplayIndexOnNewColumns = true;
        public IGridBrowser Browser;
        /// <summary>
        /// Snapshot of the cells on screen, indexed [column, row offset from the first displayed
        /// row]; each sync compares it with fresh values to decide whether to invalidate the grid.
        /// </summary>
        private object[,] cacheValues;
        /// <summary>
        /// When false, column syncs never write the layout file.
        /// </summary>
        public bool ColumnsConfigAutoSaveEnabled = true;
        public bool ContextMenuEnabled = true;
        DataGridView dataGrid;
        public Getter<object> DataLink;
        Getter<Stream> defaultConfigGetter;
        private string diagnosticsName;
        private List<IGridColumnExtension> extensions = new List<IGridColumnExtension>();
        private ContextMenuStrip headerMenu;
        private bool isDiagnostic;
        /// <summary>
        /// Bytes of the column configuration last written to disk, used to skip writing an
        /// unchanged serialization; null until the first successful write.
        /// </summary>
        private byte[] lastConfig;
        private List<object> lastDisplayedRows;
        private int lastFirstDisplayedRowIndex;
        /// <summary>
        /// When true, the next SyncColumns reapplies the saved layout to every column, not only to
        /// newly created ones; ResetColumnConfigToDefault sets it.
        /// </summary>
        private bool refreshColumns;
        /// <summary>
        /// Saved column layouts, cached together with the grid name in columnInfosGridName they
        /// were loaded for.
        /// </summary>
        private ColumnInfo[] columnInfos;
        /// <summary>
        /// Columns and rows from the last Synchronize; the cell value handlers read them, so grid
        /// row and column indexes map straight onto these lists.
        /// </summary>
        private IList<IGridColumn> columns;
        string columnInfosGridName;
        private IList rows;
        private MultiPeriodTimeMeasurer timeMeasurer;

        public DataGridViewSynchronizer(DataGridView dataGrid) : this(dataGrid, null) {}

        public DataGridViewSynchronizer(DataGridView dataGrid, Getter<Stream> defaultConfigGetter)
        {
            // Virtual mode makes the grid ask for every cell through CellValueNeeded and send
            // edits through CellValuePushed; with no new-row line, RowCount matches the row list
            // exactly.
            dataGrid.VirtualMode = true;
            dataGrid.AllowUserToAddRows = false;
            dataGrid.CellValueNeeded += new DataGridViewCellValueEventHandler(dataGrid_CellValueNeeded);
            dataGrid.CellValuePushed += new DataGridViewCellValueEventHandler(dataGrid_CellValuePushed);
            dataGrid.CellContextMenuStripNeeded += new DataGridViewCellContextMenuStripNeededEventHandler(dataGrid_CellContextMenuStripNeeded);
            dataGrid.DataError += new DataGridViewDataErrorEventHandler(dataGrid_DataError);
            this.dataGrid = dataGrid;
            this.defaultConfigGetter = defaultConfigGetter;
            // Default refresh period of one second; UpdateTimer(true) is then called, as the
            // UpdateInterval setter also does.
            this._updateInterval = TimeSpan.FromMilliseconds(1000.0);
            UpdateTimer(true);
            // FormatExtention is registered first; RegisterExtension appends more, and SyncColumn
            // runs them in this order.
            extensions = new List<IGridColumnExtension>();
            extensions.Add(new FormatExtention());
        }

        private void AddColumnsToMenu(ToolStrip menu)
        {
            // onlyOneVisible stays null with no visible column, becomes true at the first visible
            // one and false at any further one; with A visible and B hidden it ends true, so A's
            // item is disabled and at least one column stays shown.
            bool? onlyOneVisible = null;
            foreach (DataGridViewColumn column in dataGrid.Columns)
            {
                if (column.Visible)
                {
                    onlyOneVisible = !onlyOneVisible.HasValue;
                }
            }
            foreach (DataGridViewColumn column in dataGrid.Columns)
            {
                ToolStripMenuItem columnItem = new ToolStripMenuItem(column.HeaderText);
                columnItem.Checked = column.Visible;
                if ((onlyOneVisible == true) && column.Visible)
                {
                    columnItem.Enabled = false;
                }
                // Copies the loop variable so each click handler toggles its own column.
                DataGridViewColumn capturedColumn = column;
                columnItem.Click += delegate(object sender, EventArgs e)
                {
                    capturedColumn.Visible = !capturedColumn.Visible;
                };
                menu.Items.Add(columnItem);
            }
            // The reset entry appears only when a default configuration source was given.
            if (defaultConfigGetter != null)
            {
                menu.Items.Add(new ToolStripSeparator());
                ToolStripMenuItem item = new ToolStripMenuItem("Расположить по умолчанию");
                item.Click += delegate(object sender, EventArgs e)
                {
                    ResetColumnConfigToDefault();
                };
                menu.Items.Add(item);
            }
        }

        /// <summary>
        /// Compares the snapshot against fresh values for the rows now on screen. Returns false
        /// when there is no snapshot, when its column count or window height differs, or when any
        /// value differs under object.Equals. A value whose read throws is skipped, not counted as
        /// a change. With no displayed row (FirstDisplayedScrollingRowIndex below 0) it returns
        /// true without checking.
        /// </summary>
        private bool cacheIsValid(IList rows, IList<IGridColumn> columns)
        {
            int index = dataGrid.FirstDisplayedScrollingRowIndex;
            if (index >= 0)
            {
                // Количество видимых строк грида
                int displayedRowCount = dataGrid.DisplayedRowCount(true);
                // Последняя видимая строка грида
                int endRow = Math.Min(index + displayedRowCount, rows.Count);
                //Количество колонок
                int length = columns.Count;
                if (cacheValues == null) return false;
                if (cacheValues.GetLength(0) != length) return false;
                if (cacheValues.GetLength(1) != displayedRowCount) return false;
                for (int j = 0; j < length; j++)
                {
                    for (int i = index; i < endRow; i++)
                    {
                        try
                        {
                            if (!object.Equals(this.cacheValues[j, i - index], columns[j].GetValue(rows[i]))) return false;
                        }
                        catch (Exception exception)
                        {
                            Trace.WriteLine(exception);
                            continue;
                        }
                    }
                }
            }
            return true;
        }

        private void ClearLastDisplayedRowList()
        {
            lastDisplayedRows = null;
            lastFirstDisplayedRowIndex = 0;
        }

        /// <summary>
        /// Builds a grid column of the type from GetColumnType, which Activator.CreateInstance
        /// needs a public parameterless constructor for; InitialWidth is applied only when it is a
        /// non-negative int, otherwise the grid's default width stays.
        /// </summary>
        private DataGridViewColumn CreateColumn(IGridColumn column)
        {
            DataGridViewColumn col = (DataGridViewColumn)Activator.CreateInstance(GetColumnType(column));
            col.Name = column.Name;
            object initialWidth = column.GetExtended("InitialWidth");
            if ((initialWidth is int) && (((int)initialWidth) >= 0)) col.Width = (int)initialWidth;
            return col;
        }

        private void dataGrid_CellContextMenuStripNeeded(object sender, DataGridViewCellContextMenuStripNeededEventArgs e)
        {
            // A row index of -1 means a header cell, so the column and export menu appears only on
            // headers. It is built fresh each time it opens, and the one built before is disposed.
            if ((e.RowIndex == -1) && ContextMenuEnabled)
            {
                if (headerMenu != null) headerMenu.Dispose();
                e.ContextMenuStrip = headerMenu = MakeContextMenu();
            }
        }

        /// <summary>
        /// Supplies one cell on demand. A SimpleNumberColumn shows the 1-based row position (row
        /// index 4 shows 5) instead of a value from the row; indexes outside the stored lists, or a
        /// read that throws, give an empty cell.
        /// </summary>
        private void dataGrid_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (((this.columns != null) && (this.rows != null)) && (((0 <= e.RowIndex) && (e.RowIndex < this.rows.Count)) && ((0 <= e.ColumnIndex) && (e.ColumnIndex < this.columns.Count))))
                {
                    if (this.columns[e.ColumnIndex] is SimpleNumberColumn) e.Value = e.RowIndex + 1;
                    else e.Value = this.columns[e.ColumnIndex].GetValue(this.rows[e.RowIndex]);
                }
                else e.Value = null;
                ClearLastDisplayedRowList();
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception);
                e.Value = null;
            }
        }

        /// <summary>
        /// Writes an edited cell back into the row object through the column's SetValue;
        /// out-of-range indexes are ignored and exceptions are only traced.
        /// </summary>
        private void dataGrid_CellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (((this.columns != null) && (this.rows != null)) && (((0 <= e.RowIndex) && (e.RowIndex < this.rows.Count)) && ((0 <= e.ColumnIndex) && (e.ColumnIndex < this.columns.Count))))
                {
                    this.columns[e.ColumnIndex].SetValue(this.rows[e.RowIndex], e.Value);
                }
                ClearLastDisplayedRowList();
            }
            catch (Exception exception)
            {
                Trace.WriteLine(exception);
            }
        }

        private void dataGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Keeps the grid from rethrowing the error; it is only traced.
            e.ThrowException = false;
            Trace.WriteLine(e.Exception);
        }

        /// <summary>
        /// Detaches the four grid handlers; a new delegate for the same method and target compares
        /// equal, so -= removes the ones added in the constructor. The last header menu is disposed
        /// too.
        /// </summary>
        public override void Dispose()
        {
            dataGrid.CellValueNeeded -= new DataGridViewCellValueEventHandler(dataGrid_CellValueNeeded);
            dataGrid.CellValuePushed -= new DataGridViewCellValueEventHandler(dataGrid_CellValuePushed);
            dataGrid.CellContextMenuStripNeeded -= new DataGridViewCellContextMenuStripNeededEventHandler(dataGrid_CellContextMenuStripNeeded);
            dataGrid.DataError -= new DataGridViewDataErrorEventHandler(dataGrid_DataError);
            if (headerMenu != null) headerMenu.Dispose();
            base.Dispose();
        }

        [Obsolete("Используйте методы класса DataGridExport")]
        public void ExportToCSV(string fileName)
        {
           DataGridExport.ExportToCSV(fileName, this);
        }

        [Obsolete("Используйте методы класса DataGridExport")]
        public void ExportToExcelML(string fileName)
        {
           ExportToExcelML(fileName, "");
        }

        [Obsolete("Используйте методы класса DataGridExport")]
        public void ExportToExcelML(string fileName, string title)
        {
            DataGridExport.ExportToExcelML(fileName, title, this);
        }

        [Obsolete("Используйте методы класса DataGridExport")]
        public void ExportToHTML(string fileName)
        {
           // Uses font size 10 and an empty title.
           ExportToHTML(fileName, 10, "");
        }

        [Obsolete("Используйте методы класса DataGridExport")]
        public void ExportToHTML(string fileName, int fontSize, string title)
        {
            DataGridExport.ExportToHTML(fileName, fontSize, title, this);
        }

        /// <summary>
        /// Runs a sync right away instead of waiting for the next timer tick.
        /// </summary>
        public void ForceSynchronize()
        {
            Synchronize();
        }

        /// <summary>
        /// Returns the source column behind a grid column index, or null when the index is out of
        /// range or no sync has stored columns yet.
        /// </summary>
        public IGridColumn GetColumnAt(int index)
        {
            if (((columns != null) && (0 <= index)) && (index < columns.Count)) return columns[index];
            return null;
        }

        /// <summary>
        /// A null or empty grid name gives the shared Columns.user.config; otherwise the name gets
        /// the parent control and grid names in front, so parent MainForm and grid Orders give
        /// MainForm.Orders.Columns.user.config, under Application.StartupPath. A named grid
        /// therefore needs a parent here.
        /// </summary>
        private string GetColumnConfigName(string gridName)
        {
            string fileName = "Columns.user.config";
            if (!string.IsNullOrEmpty(gridName)) fileName = dataGrid.Parent.Name + "." + gridName + "." + fileName;
            return Path.Combine(Application.StartupPath, fileName);
        }

        /// <summary>
        /// Looks up one column's saved layout by name among the layouts for the current grid name;
        /// null when nothing is saved or the column is not listed.
        /// </summary>
        private ColumnInfo GetColumnInfo(string name)
        {
            ColumnInfo[] infos = GetColumnInfos(GridView.Name);
            if (infos != null)
            {
                foreach (ColumnInfo info in infos)
                {
                    if (info.Name == name)
                    {
                        return info;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Loads layouts only when asked for a different grid name than last time; a later change
        /// to the file is not seen until the name changes or ResetColumnConfigToDefault replaces
        /// the cache.
        /// </summary>
        private ColumnInfo[] GetColumnInfos(string gridName)
        {
            if (gridName != columnInfosGridName)
            {
                columnInfos = LoadColumnConfiguration(gridName);
                columnInfosGridName = gridName;
            }
            return columnInfos;
        }

        /// <summary>
        /// Uses the extended ColumnType only when it is a Type derived from DataGridViewColumn;
        /// anything else, including DataGridViewColumn itself, falls back to a text box column.
        /// </summary>
        private Type GetColumnType(IGridColumn column)
        {
            object columnType = column.GetExtended("ColumnType");
            if (columnType is Type)
            {
                Type type = (Type)columnType;
                if (type.IsSubclassOf(typeof(DataGridViewColumn))) return type;
            }
            return typeof(DataGridViewTextBoxColumn);
        }

        public object GetRowAt(int index)
        {
            if (((rows != null) && (0 <= index)) && (index < rows.Count)) return rows[index];
            return null;
        }

        /// <summary>
        /// True when the running versions from ApplicationHlp.GetVersions differ element by element
        /// from those stored with the layout; a null info counts as having no stored versions.
        /// </summary>
        private bool isVersionChange(DataGridInfo dataGridInfo)
        {
            string[] versions = Array<string>.Empty;
            if (dataGridInfo != null) versions = dataGridInfo.ComponentsVersion;
            return !ArrayHlp2.CompareByEachElement(ApplicationHlp.GetVersions(), versions);
        }

        /// <summary>
        /// Deserializes a DataGridInfo from the stream; a null stream or a failed read gives null,
        /// with the error traced.
        /// </summary>
        private DataGridInfo LoadColumnConfiguration(Stream stream)
        {
            if (stream != null)
            {
                try
                {
                    return XmlSerialization2.Load<DataGridInfo>(stream);
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception);
                }
            }
            return null;
        }

        /// <summary>
        /// Tries the user file first, dropping it when it was saved under other component versions,
        /// then the default stream, which is disposed after reading. Returns null when neither
        /// gives a layout, so SyncColumns applies no saved layout.
        /// </summary>
        private ColumnInfo[] LoadColumnConfiguration(string gridName)
        {
            string path = GetColumnConfigName(gridName);
            DataGridInfo dgInfo = null;
            if (File.Exists(path))
            {
                try
                {
                    using (FileStream stream = File.OpenRead(path))
                    {
                        dgInfo = LoadColumnConfiguration(stream);
                    }
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception);
                }
            }
            if ((dgInfo != null) && isVersionChange(dgInfo)) dgInfo = null;
            if ((dgInfo == null) && (defaultConfigGetter != null))
            {
                Stream defaultStream = defaultConfigGetter();
                if (defaultStream != null)
                {
                    using (defaultStream)
                        dgInfo = LoadColumnConfiguration(defaultStream);
                }
            }
            if (dgInfo == null) return null;
            return dgInfo.ColumnsInfo;

        }

        private DataGridInfo LoadDataGridInfo(Stream stream)
        {
            if (stream != null)
            {
                try
                {
                    return XmlSerialization2.Load<DataGridInfo>(stream);
                }
                catch (Exception exception)
                {
                    Trace.WriteLine(exception);
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the header menu: a submenu with one check item per grid column and an export
        /// submenu. Each export passes a file name built from the grid name, such as Orders.csv for
        /// a grid named Orders.
        /// </summary>
        private ContextMenuStrip MakeContextMenu()
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            ToolStripMenuItem item = new ToolStripMenuItem("Колонки");
            ToolStripDropDownMenu menu = new ToolStripDropDownMenu();
            AddColumnsToMenu(menu);
            item.DropDown = menu;
            strip.Items.Add(item);
            item = new ToolStripMenuItem("Экспорт");
            ToolStripDropDownMenu ddm = new ToolStripDropDownMenu();
            ToolStripMenuItem subitem = new ToolStripMenuItem("CSV");
            subitem.Click += delegate
            {
               DataGridExport.ExportToCSV(this.dataGrid.Name+".csv", this);
            };
            ddm.Items.Add(subitem);
            subitem = new ToolStripMenuItem("HTML");
            subitem.Click += delegate
            {
               DataGridExport.ExportToHTML(this.dataGrid.Name+".html", "", this);
            };
            ddm.Items.Add(subitem);
            subitem = new ToolStripMenuItem("Excel");
            subitem.Click += delegate
            {
                DataGridExport.ExportToExcelML(dataGrid.Name + ".xls", this);
            };
            ddm.Items.Add(subitem);
            item.DropDown = ddm;
            strip.Items.Add(item);
            return strip;
        }

        /// <summary>
        /// Rebuilds the snapshot in the [column, offset] layout cacheIsValid expects. The array is
        /// sized by the displayed row count even when fewer rows remain, so slots past the end stay
        /// null; a failed read leaves its slot null and is traced.
        /// </summary>
        private void refreshCache(IList rows, IList<IGridColumn> columns)
        {
            try
            {
                int index = dataGrid.FirstDisplayedScrollingRowIndex;
                if (index >= 0)
                {
                    int displayedRowCount = dataGrid.DisplayedRowCount(true);
                    int endRow = Math.Min(index + displayedRowCount, rows.Count);
                    int length = columns.Count;
                    cacheValues = new object[length, displayedRowCount];
                    for (int j = 0; j < length; j++)
                    {
                        for (int i = index; i < endRow; i++)
                        {
                            try
                            {
                                cacheValues[j, i - index] = columns[j].GetValue(rows[i]);
                            }
                            catch (Exception exception)
                            {
                                TraceHlp2.WriteException(exception);
                            }
                        }
                    }
                }
            }
            catch (Exception exception2)
            {
                TraceHlp2.WriteException(exception2);
            }
        }

        /// <summary>
        /// SyncColumn calls the added extension for every column on each sync, after those
        /// registered before it.
        /// </summary>
        public void RegisterExtension(IGridColumnExtension extension)
        {
            this.extensions.Add(extension);
        }

        /// <summary>
        /// Replaces the cached layouts with the default stream's, marks every column for layout and
        /// syncs at once; with autosave on, that sync writes the default layout to the user file.
        /// Without a default getter it does nothing.
        /// </summary>
        public void ResetColumnConfigToDefault()
        {
            if (defaultConfigGetter != null)
            {
                using (Stream defaultStream = defaultConfigGetter())
                {
                    DataGridInfo dgInfo = LoadColumnConfiguration(defaultStream);
                    columnInfos = dgInfo != null ? dgInfo.ColumnsInfo : null;
                    columnInfosGridName = GridView.Name;
                    refreshColumns = true;
                    Synchronize();
                }
            }
        }

        /// <summary>
        /// Writes the width, visibility and display position of each grid column, tagged with the
        /// current component versions, to the file for this grid's name. The XML is built in memory
        /// first and written only when its bytes differ from lastConfig, so the call after every
        /// sync touches the disk only after a layout change. A failed write leaves lastConfig as it
        /// was, so the next call tries again. A grid with no columns saves nothing.
        /// </summary>
        private void SaveColumnConfiguration()
        {
            if (dataGrid.ColumnCount > 0)
            {
                DataGridInfo dataGridInfo = new DataGridInfo();
                List<ColumnInfo> list = new List<ColumnInfo>();
                foreach (DataGridViewColumn column in dataGrid.Columns)
                {
                    ColumnInfo item = new ColumnInfo();
                    item.Name = column.Name;
                    item.Width = column.Width;
                    item.Visible = column.Visible;
                    // Index holds DisplayIndex, the on-screen position, not the position in the
                    // collection.
                    item.Index = column.DisplayIndex;
                    list.Add(item);
                }
                dataGridInfo.ColumnsInfo = list.ToArray();
                dataGridInfo.ComponentsVersion = ApplicationHlp.GetVersions();
                byte[] bytesToWrite = null;
                using (MemoryStream stream = new MemoryStream())
                {
                    try
                    {
                        using (StreamWriter writer = new StreamWriter(stream))
                        {
                            new XmlSerializer(dataGridInfo.GetType()).Serialize(writer, dataGridInfo);
                        }
                        bytesToWrite = stream.ToArray();
                    }
                    catch (Exception exception)
                    {
                        Trace.WriteLine(exception);
                        return;
                    }
                    if (!CollectionHlp.AreEqual<byte>(bytesToWrite, lastConfig))
                    {
                        try
                        {
                            using (FileStream fileStream = File.Open(GetColumnConfigName(dataGrid.Name), FileMode.Create, FileAccess.Write))
                            {
                                fileStream.Write(bytesToWrite, 0, bytesToWrite.Length);
                            }
                            lastConfig = bytesToWrite;
                        }
                        catch (Exception exception2)
                        {
                            Trace.WriteLine(exception2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the source column's extended settings onto the grid column: header text,
        /// alignment (NotSet ignored) and read-only flag, each assigned only when it differs. Tag
        /// gets the source column. Each extension then receives the extended value stored under its
        /// Name; one that throws is traced and the rest still run.
        /// </summary>
        private void SyncColumn(DataGridViewColumn viewColumn, IGridColumn column)
        {
            object displayName = column.GetExtended("DisplayName");
            if ((displayName is string) && (viewColumn.HeaderText != ((string)displayName))) viewColumn.HeaderText = (string)displayName;
            object alignmentValue = column.GetExtended("Alignment");
            if (alignmentValue is DataGridViewContentAlignment)
            {
                DataGridViewContentAlignment alignment = (DataGridViewContentAlignment)alignmentValue;
                if ((alignment != viewColumn.DefaultCellStyle.Alignment) && (alignment != DataGridViewContentAlignment.NotSet)) viewColumn.DefaultCellStyle.Alignment = alignment;
            }
            object isReadOnly = column.GetExtended("IsReadOnly");
            if ((isReadOnly is bool) && (viewColumn.ReadOnly != ((bool)isReadOnly))) viewColumn.ReadOnly = (bool)isReadOnly;
            viewColumn.Tag = column;
            foreach (IGridColumnExtension extension in extensions)
            {
                try
                {
                    extension.Sync(viewColumn, column.GetExtended(extension.Name));
                }
                catch (Exception e)
                {
                    PrilaNo.Diagnostics.TraceHlp.WriteException(e);
                }
            }
        }

        /// <summary>
        /// Matches source columns to grid columns by position. A grid column is reused when its
        /// type and name match the source column at the same index; otherwise the one there is
        /// removed and a new column inserted. For sources A, B and grid A, C, A is reused and C is
        /// replaced by a new B. Extra grid columns at the end are removed.
        /// </summary>
        private void SyncColumns(IList<IGridColumn> columns)
        {
            DataGridViewColumnCollection origColumns = dataGrid.Columns;
            List<KeyValuePair<DataGridViewColumn, ColumnInfo>> list = new List<KeyValuePair<DataGridViewColumn, ColumnInfo>>();
            int index = 0;
            foreach (IGridColumn column in columns)
            {
                if (column != null)
                {
                    DataGridViewColumn viewColumn;
                    bool applyLayout = this.refreshColumns;
                    if ((index < origColumns.Count) && (origColumns[index].GetType() == GetColumnType(column)) && (origColumns[index].Name == column.Name))
                    {
                        viewColumn = origColumns[index];
                        SyncColumn(viewColumn, column);
                    }
                    else
                    {
                        if (index < origColumns.Count) origColumns.RemoveAt(index);
                        viewColumn = CreateColumn(column);
                        origColumns.Insert(index, viewColumn);
                        SyncColumn(viewColumn, column);
                        applyLayout = true;
                    }
                    // Saved layout goes to new columns only, or to every column when
                    // refreshColumns is set, so changes a user makes to existing columns are not
                    // overwritten on each tick.
                    if (applyLayout)
                    {
                        ColumnInfo columnInfo = GetColumnInfo(column.Name);
                        if (columnInfo != null) list.Add(new KeyValuePair<DataGridViewColumn, ColumnInfo>(viewColumn, columnInfo));
                    }
                    index++;
                }
            }
            while (origColumns.Count > index) origColumns.RemoveAt(origColumns.Count - 1);
            // Layout is applied after all inserts and removals so DisplayIndex is checked against
            // the final column count; a saved Index at or past that count is skipped.
            foreach (KeyValuePair<DataGridViewColumn, ColumnInfo> pair in list)
            {
                pair.Key.Width = pair.Value.Width;
                pair.Key.Visible = pair.Value.Visible;
                if (ApplyDisplayIndexOnNewColumns && (pair.Value.Index < origColumns.Count)) pair.Key.DisplayIndex = pair.Value.Index;
            }
            this.refreshColumns = false;
            // Runs after every column sync; SaveColumnConfiguration skips the write when nothing
            // changed.
            if (ColumnsConfigAutoSaveEnabled) SaveColumnConfiguration();
        }

        /// <summary>
        /// Does nothing until both DataLink and Browser are set. Null columns clear the grid's
        /// columns; null rows clear its rows.
        /// </summary>
        private void Synchronize()
        {
            if ((DataLink != null) && (Browser != null))
            {
                object dataLink = DataLink();
                IList rows = Browser.GetRows(dataLink);
                IList<IGridColumn> columns = Browser.GetColumns(dataLink);
                if (columns != null)
                {
                    // Null columns take no grid slot, so they are dropped here too and grid column
                    // i reads source column i.
                    columns = new List<IGridColumn>(columns).FindAll(delegate(IGridColumn c) { return c != null; });
                    SyncColumns(columns);
                    if (rows != null)
                    {
                        int rowCount = dataGrid.RowCount;
                        int newRowCount = rows.Count;
                        if (rowCount != newRowCount)
                        {
                            // A drop by more than a tenth first resets RowCount to 0: from 100 to
                            // 80 rows, 90 > 80, so the grid is emptied and then set to 80; from
                            // 100 to 95 the count is set directly.
                            if ((rowCount * 0.9) > newRowCount) dataGrid.RowCount = 0;
                            dataGrid.RowCount = newRowCount;
                        }
                    }
                    else
                    {
                        dataGrid.Rows.Clear();
                    }
                }
                else
                {
                    dataGrid.Columns.Clear();
                }
                dataGrid.Tag = dataLink;
                // Stored only after the grid has been resized, so the cell handlers read lists
                // that match the new row and column counts.
                this.columns = columns;
                this.rows = rows;
                // Repaints only when the visible values changed since the last snapshot, so an
                // idle tick does not redraw the grid; the snapshot is then taken again.
                if (!cacheIsValid(rows, columns))
                {
                    cacheValues = null;
                    refreshCache(rows, columns);
                    dataGrid.Invalidate();
                }
            }
        }

        /// <summary>
        /// With diagnostics on, the sync is timed under the grid name and DiagnosticsName;
        /// otherwise measurer stays null, which a using block accepts without disposing anything.
        /// </summary>
        protected override void timer_Tick(object sender, EventArgs e)
        {
            IDisposable measurer = null;
            if (IsDiagnostic)
                measurer = TimeMeasurer.Measurer(string.Format("{0} {1}", dataGrid.Name, DiagnosticsName));
            using (measurer)
            {
                Synchronize();
            }
        }

        protected override Control Control_ForSync
        {
            get
            {
                return dataGrid;
            }
        }

        /// <summary>
        /// A non-null name turns diagnostics on and null turns them off; IsDiagnostic can still
        /// change the flag afterwards.
        /// </summary>
        public string DiagnosticsName
        {
            get { return this.diagnosticsName; }
            set
            {
                if (value != null)
                    this.isDiagnostic = true;
                else
                    this.isDiagnostic = false;
                this.diagnosticsName = value;
            }
        }

        public DataGridView GridView
        {
            get
            {
                return dataGrid;
            }
        }

        public bool IsDiagnostic
        {
            get { return this.isDiagnostic; }
            set { this.isDiagnostic = value; }
        }

        /// <summary>
        /// The getter gives the data row of the first selected grid row, or null. The setter finds
        /// the first row whose data equals the value, selects only it and scrolls it near the
        /// middle: row 50 with 20 fully shown rows puts row 40 at the top. With no match the
        /// selection stays as it is.
        /// </summary>
        public object SelectedRow
        {
            get
            {
                foreach (DataGridViewRow row in dataGrid.SelectedRows)
                {
                    return GetRowAt(row.Index);
                }
                return null;
            }
            set
            {
                foreach (DataGridViewRow row in dataGrid.Rows)
                {
                    if (object.Equals(GetRowAt(row.Index), value))
                    {
                        dataGrid.ClearSelection();
                        row.Selected = true;
                        dataGrid.FirstDisplayedScrollingRowIndex = Math.Max(0, row.Index - (dataGrid.DisplayedRowCount(false) / 2));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Grid rows with no matching entry in the stored list give null from GetRowAt and are left
        /// out.
        /// </summary>
        public ICollection SelectedRows
        {
            get
            {
                List<object> list = new List<object>();
                foreach (DataGridViewRow row in dataGrid.SelectedRows)
                {
                    object data = GetRowAt(row.Index);
                    if (data != null) list.Add(data);
                }
                return list;
            }
        }

        /// <summary>
        /// Falls back to MultiPeriodTimeMeasurer.Default until a measurer is set; setting null
        /// brings the fallback back.
        /// </summary>
        public MultiPeriodTimeMeasurer TimeMeasurer
        {
            get
            {
                if (timeMeasurer == null)
                    return MultiPeriodTimeMeasurer.Default;
                return timeMeasurer;
            }
            set { this.timeMeasurer = value; }
        }

        /// <summary>
        /// Setting a new interval also calls UpdateTimer(true); UpdateInterval_ForSync returns this
        /// value.
        /// </summary>
        public TimeSpan UpdateInterval
        {
            get
            {
                return _updateInterval;
            }
            set
            {
                _updateInterval = value;
                UpdateTimer(true);
            }
        }

        protected override TimeSpan UpdateInterval_ForSync
        {
            get
            {
                return UpdateInterval;
            }
        }
        /// <summary>
        /// One column's saved layout as written by SaveColumnConfiguration and applied in
        /// SyncColumns, matched to grid columns by Name.
        /// </summary>
        public class ColumnInfo
        {
            public int Index;
            public string Name;
            public bool Visible;
            public int Width;
        }

        /// <summary>
        /// Both arrays read as empty instead of null, so a file lacking either element still gives
        /// usable arrays.
        /// </summary>
        [XmlRoot("ArrayOfColumnInfo")]
        public class DataGridInfo
        {
            private DataGridViewSynchronizer.ColumnInfo[] columnsInfo;
            private string[] componentsVersion;

            [XmlElement("ColumnInfo")]
            public DataGridViewSynchronizer.ColumnInfo[] ColumnsInfo
            {
                get
                {
                    if (columnsInfo == null) columnsInfo = Array<DataGridViewSynchronizer.ColumnInfo>.Empty;
                    return columnsInfo;
                }
                set
                {
                    columnsInfo = value;
                }
            }

            [XmlElement("ComponentVersionInfo")]
            public string[] ComponentsVersion
            {
                get
                {
                    if (componentsVersion == null) componentsVersion = Array<string>.Empty;
                    return componentsVersion;
                }
                set
                {
                    componentsVersion = value;
                }
            }
        }
    }
}
