/*
 * Builds a grid from plain controls. A header panel on top holds one header and splitter for each
 * browsable property of the list's first item. A scrolling body holds one row of cell controls for
 * each item, plus a delete button when AllowDelete is set. Rebuild recreates every column and row
 * from DataSource when DataSource is set, and again whenever the 500 ms timer finds that the
 * list's count differs from the row count. LayoutRows then places each cell at its header's left
 * and width.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace PrilaNo.Gui.PropertyBoxDataGrid
{
	/// <summary>
	/// Shows a list of objects as rows of property cells under a header per browsable property,
	/// and follows the list on a timer when its count changes.
	/// </summary>
	public class PropertyBoxDataGrid : UserControl
	{
		/// <summary>
		/// Every row is this many pixels high, so row r starts at r * 20 plus the body's scroll
		/// offset.
		/// </summary>
		const int RowHeight = 20;

		internal ToolTip tip = new ToolTip();
		Panel headerPanel = new Panel();
		Panel body = new Panel();
		ArrayList columns = new ArrayList();
		ArrayList rows = new ArrayList();
		IList dataSource;
		Timer timer = new Timer();

		public PropertyBoxDataGrid()
		{
			CellWidth = 100;
			DeleteButtonWidth = 20;
			HeaderHeight = 20;
			ValuableDigits = RoundLabel.defaultValuableDigigts;
			body.Dock = DockStyle.Fill;
			body.AutoScroll = true;
			headerPanel.Dock = DockStyle.Top;
			// The fill-docked body is added before the top-docked header panel, so docking gives
			// the header panel the top strip first and the body fills what is left.
			Controls.Add(body);
			Controls.Add(headerPanel);
			timer.Interval = 500;
			timer.Tick += timer_Tick;
			timer.Start();
		}

		public IList DataSource
		{
			get { return dataSource; }
			set
			{
				dataSource = value;
				Rebuild();
			}
		}

		public bool AllowDelete { get; set; }
		public int ValuableDigits { get; set; }
		public int CellWidth { get; set; }
		public int DeleteButtonWidth { get; set; }
		public int HeaderHeight { get; set; }
		public IColumnDefault[] ColumnDefaults { get; set; }

		/// <summary>
		/// A read-only property gets a rounding label, a writable one a PropertyBox.
		/// </summary>
		internal IControlInitializing CreateControl(PropertyDescriptor descriptor)
		{
			if (descriptor.IsReadOnly) {
				return new RoundLabelInitializing(new RoundLabel(null, null, RoundLabel.defaultInterval, ValuableDigits));
			}
			return new PropertyBoxInitializing(new PropertyBox());
		}

		protected override void Dispose(bool disposing)
		{
			timer.Dispose();
			base.Dispose(disposing);
		}

		void timer_Tick(object sender, EventArgs e)
		{
			// Only a change in count triggers a rebuild; replacing an item while the count stays
			// the same is not noticed here.
			if (dataSource != null && dataSource.Count != rows.Count) {
				Rebuild();
			}
		}

		int GetColumnWidth(string name)
		{
			if (ColumnDefaults != null) {
				foreach (IColumnDefault columnDefault in ColumnDefaults) {
					if (columnDefault.ColumnName == name && columnDefault.Width.HasValue) return columnDefault.Width.Value;
				}
			}
			return CellWidth;
		}

		void Rebuild()
		{
			while (rows.Count > 0) RemoveRow((GridRow)rows[0]);
			foreach (GridColumn column in columns) column.Dispose();
			columns.Clear();
			if (dataSource == null || dataSource.Count == 0) return;

			// The columns follow the first item's browsable properties, and every row is built
			// with this same property set.
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(dataSource[0], new Attribute[] { BrowsableAttribute.Yes });
			headerPanel.Height = HeaderHeight;
			// The header docked last to the left stands leftmost, so the columns are added from the end.
			for (int i = properties.Count - 1; i >= 0; i--) {
				GridColumn column = new GridColumn(properties[i], GetColumnWidth(properties[i].Name), HeaderHeight, tip);
				columns.Insert(0, column);
				headerPanel.Controls.Add(column.SplitCtl);
				headerPanel.Controls.Add(column.Header);
				column.Header.Resize += delegate { LayoutRows(); };
			}
			foreach (object instance in dataSource) {
				GridRow row = new GridRow(this, properties, columns, CellWidth, ValuableDigits, AllowDelete, DeleteButtonWidth);
				foreach (GridCell cell in row.Cells) body.Controls.Add(cell.CellControl);
				if (row.DeleteButton != null) {
					body.Controls.Add(row.DeleteButton);
					// The row variable is declared inside the loop, so each button's delegate
					// captures its own row.
					row.DeleteButton.Click += delegate { Delete(row); };
				}
				row.Instance = instance;
				rows.Add(row);
			}
			LayoutRows();
		}

		void Delete(GridRow row)
		{
			// The item leaves the list before its row is removed, so afterwards the list count and
			// the row count agree and the timer does not rebuild.
			dataSource.Remove(row.Instance);
			RemoveRow(row);
			LayoutRows();
		}

		void RemoveRow(GridRow row)
		{
			foreach (GridCell cell in row.Cells) body.Controls.Remove(cell.CellControl);
			if (row.DeleteButton != null) body.Controls.Remove(row.DeleteButton);
			rows.Remove(row);
			row.Dispose();
		}

		/// <summary>
		/// Puts each row's cells under the headers, at the headers' widths.
		/// </summary>
		void LayoutRows()
		{
			for (int r = 0; r < rows.Count; r++) {
				GridRow row = (GridRow)rows[r];
				// AutoScrollPosition.Y is zero or negative, so rows follow the scroll: with the
				// body scrolled down 40 pixels, row 3 goes at 60 - 40 = 20.
				int y = r * RowHeight + body.AutoScrollPosition.Y;
				int right = 0;
				for (int i = 0; i < columns.Count; i++) {
					GridColumn column = (GridColumn)columns[i];
					row[i].CellControl.SetBounds(column.Header.Left, y, column.Header.Width, RowHeight);
					// After the loop this holds the last splitter's right edge, where the delete
					// button goes; with no columns it stays 0.
					right = column.SplitCtl.Right;
				}
				if (row.DeleteButton != null) row.DeleteButton.SetBounds(right, y, DeleteButtonWidth, RowHeight);
			}
		}
	}
}
