/*
 * Tests column styles and helpers for the older WinForms DataGrid: a combo-box column, two
 * date-picker columns, a coloured column, a grid that recovers from paint errors and a header
 * tooltip. Each test shows a two-row Orders table through a table style mapped by name, drives
 * editing by moving CurrentCell and checks painting by drawing one cell into a bitmap and
 * collecting its distinct pixel colours. The small subclasses reach the protected Paint and
 * UpdateUI methods and set each style's MappingName to a column of the table.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PrilaNo.Gui;
using Xunit;

public class LegacyGridTests : IDisposable
{
	/// <summary>
	/// The table name Orders is what the table styles' MappingName refers to; J30 renames it.
	/// </summary>
	readonly DataTable orders = new DataTable("Orders");
	readonly DataGrid grid = new DataGrid();
	readonly DataGridTableStyle style = new DataGridTableStyle { MappingName = "Orders" };
	Form form;

	public LegacyGridTests()
	{
		orders.Columns.Add("Name", typeof(string));
		orders.Columns.Add("StatusId", typeof(int));
		orders.Columns.Add("Due", typeof(DateTime));
		orders.Columns.Add("AlertName", typeof(bool));
		orders.Columns.Add("Shipped", typeof(DateTime));
		orders.Rows.Add("Чай", 1, new DateTime(2020, 1, 2), false, new DateTime(2020, 1, 1));
		// The tests expect row 0's Shipped value to paint as past and row 1's not to.
		orders.Rows.Add("Кофе", 2, new DateTime(2030, 3, 4), true, new DateTime(2099, 1, 1));
	}

	public void Dispose() { if (form != null) form.Dispose(); }

	/// <summary>
	/// Adds the column styles, registers the table style, binds the table and shows the grid; the
	/// form is kept so Dispose can release it.
	/// </summary>
	void Show(params DataGridColumnStyle[] columns)
	{
		style.GridColumnStyles.AddRange(columns);
		grid.TableStyles.Add(style);
		grid.DataSource = orders;
		form = Ui.Show(grid);
	}

	/// <summary>
	/// This is the grid's currency manager for the table, passed to Paint so a column can read the
	/// values of a row.
	/// </summary>
	CurrencyManager Manager { get { return (CurrencyManager)grid.BindingContext[orders]; } }

	/// <summary>Paints one cell of the column into a bitmap and returns the colours it used.</summary>
	static Color[] PaintedColours(Action<Graphics, Rectangle> paint)
	{
		// The 120 by 24 bitmap has 2880 pixels, and index i maps to x = i % 120, y = i / 120;
		// Distinct keeps each colour once, so a cell with nothing drawn on it gives a single
		// colour.
		using (Bitmap bitmap = new Bitmap(120, 24)) {
			using (Graphics g = Graphics.FromImage(bitmap)) paint(g, new Rectangle(0, 0, 120, 24));
			return Enumerable.Range(0, 120 * 24).Select(i => bitmap.GetPixel(i % 120, i / 120)).Distinct().ToArray();
		}
	}

	public class ComboColumn : DataGridComboBoxColumn
	{
		/// <summary>
		/// Name is shown and Id is the stored value from the lookup table; the column edits
		/// StatusId.
		/// </summary>
		public ComboColumn(object data) : base(data, "Name", "Id") { MappingName = "StatusId"; }
		public void PaintCell(Graphics g, Rectangle bounds, CurrencyManager source, int row) { Paint(g, bounds, source, row, Brushes.White, Brushes.Black, false); }
	}

	[Fact]
	public void J26_DataGridComboBoxColumn_edits_with_a_drop_down()
	{
		DataTable statuses = new DataTable();
		statuses.Columns.Add("Id", typeof(int));
		statuses.Columns.Add("Name", typeof(string));
		statuses.Rows.Add(1, "Новый");
		statuses.Rows.Add(2, "Готов");
		ComboColumn column = new ComboColumn(statuses);
		Show(column);

		// Making cell (0,0) current shows the combo with that row's value 1; changing it to 2 and
		// moving to row 1 commits 2 to StatusId.
		grid.CurrentCell = new DataGridCell(0, 0);
		ComboBox combo = grid.Controls.OfType<ComboBox>().Single();
		Assert.True(combo.Visible);
		Assert.Equal(1, combo.SelectedValue);
		combo.SelectedValue = 2;
		grid.CurrentCell = new DataGridCell(1, 0);
		Assert.Equal(2, orders.Rows[0]["StatusId"]);

		Assert.Contains(Color.Black.ToArgb(), PaintedColours((g, r) => column.PaintCell(g, r, Manager, 0)).Select(c => c.ToArgb()));
		// Id 9 is not in the lookup table, so no black text is painted for it.
		orders.Rows[0]["StatusId"] = 9;
		Assert.DoesNotContain(Color.Black.ToArgb(), PaintedColours((g, r) => column.PaintCell(g, r, Manager, 0)).Select(c => c.ToArgb()));
	}

	public class TimeColumn : DataGridTimePickerColumn
	{
		public TimeColumn() { MappingName = "Due"; }
		public void PaintCell(Graphics g, Rectangle bounds, CurrencyManager source, int row) { Paint(g, bounds, source, row, Brushes.White, Brushes.Black, false); }
	}

	public class PastColumn : PrilaNo.Gui.Temp.DataGridDateTimePickerColumn
	{
		public PastColumn() : base(true, true) { MappingName = "Shipped"; }
		/// <summary>
		/// Calls UpdateUI with the text "1", as a key typed into the cell would.
		/// </summary>
		public void TypeInto(CurrencyManager source, int row) { UpdateUI(source, row, "1"); }
		public void PaintCell(Graphics g, Rectangle bounds, CurrencyManager source, int row) { Paint(g, bounds, source, row, Brushes.White, Brushes.Black, false); }
	}

	[Fact]
	public void J27_Date_columns_edit_with_a_picker_and_paint_dates()
	{
		TimeColumn time = new TimeColumn();
		PastColumn past = new PastColumn();
		Show(time, past);
		// Column 0 is Due; the picker opens with row 1's date, and moving to another row commits
		// the new value.
		grid.CurrentCell = new DataGridCell(1, 0);
		DateTimePicker picker = grid.Controls.OfType<DateTimePicker>().Single(p => p.Visible);
		Assert.Equal(new DateTime(2030, 3, 4), picker.Value);
		picker.Value = new DateTime(2031, 5, 6);
		grid.CurrentCell = new DataGridCell(0, 0);
		Assert.Equal(new DateTime(2031, 5, 6), orders.Rows[1]["Due"]);
		Assert.Contains(Color.Black.ToArgb(), PaintedColours((g, r) => time.PaintCell(g, r, Manager, 0)).Select(c => c.ToArgb()));
		orders.Rows[0]["Due"] = DBNull.Value;
		// With a DBNull Due only the background is painted, so a single colour remains.
		Assert.Single(PaintedColours((g, r) => time.PaintCell(g, r, Manager, 0)));

		// The other picker column paints past dates red, and an unchecked picker stores DBNull.
		Assert.Contains(Color.Red.ToArgb(), PaintedColours((g, r) => past.PaintCell(g, r, Manager, 0)).Select(c => c.ToArgb()));
		Assert.DoesNotContain(Color.Red.ToArgb(), PaintedColours((g, r) => past.PaintCell(g, r, Manager, 1)).Select(c => c.ToArgb()));
		grid.CurrentCell = new DataGridCell(1, 1);
		DateTimePicker other = grid.Controls.OfType<DateTimePicker>().Single(p => p.Visible);
		Assert.Equal(new DateTime(2099, 1, 1), other.Value);
		other.Checked = false;
		grid.CurrentCell = new DataGridCell(0, 1);
		Assert.Equal(DBNull.Value, orders.Rows[1]["Shipped"]);

		// A DBNull cell opens an unchecked picker, and cancelling leaves it DBNull.
		grid.CurrentCell = new DataGridCell(1, 1);
		Assert.False(other.Checked);
		// Passing true for abort cancels the edit.
		grid.EndEdit(past, 1, true);
		Assert.Equal(DBNull.Value, orders.Rows[1]["Shipped"]);
		// Typing into a DBNull cell leaves the picker unchecked.
		other.Checked = true;
		past.TypeInto(Manager, 1);
		Assert.False(other.Checked);
	}

	public class ColouredColumn : ColouredColumnStyle
	{
		public ColouredColumn() { MappingName = "Name"; }
		public void PaintCell(Graphics g, Rectangle bounds, CurrencyManager source, int row) { Paint(g, bounds, source, row, Brushes.White, Brushes.Black, false); }
	}

	[Fact]
	public void J28_ColouredColumnStyle_paints_read_only_and_alert_cells()
	{
		ColouredColumn column = new ColouredColumn();
		Show(column);
		// Row 0 paints on white with no pure red; row 1 must hold a red-tinted colour (R more than
		// 100 above G, with G equal to B), which need not be pure red.
		int[] plain = PaintedColours((g, r) => column.PaintCell(g, r, Manager, 0)).Select(c => c.ToArgb()).ToArray();
		Assert.Contains(Color.White.ToArgb(), plain);
		Assert.DoesNotContain(Color.Red.ToArgb(), plain);
		Assert.Contains(PaintedColours((g, r) => column.PaintCell(g, r, Manager, 1)), c => c.R > c.G + 100 && c.G == c.B);

		column.ReadOnly = true;
		int[] readOnly = PaintedColours((g, r) => column.PaintCell(g, r, Manager, 0)).Select(c => c.ToArgb()).ToArray();
		// Read-only cells use the configured read-only brush instead of the white back brush
		// passed in.
		Assert.Contains(((SolidBrush)ColorsConfig.Current.ReadOnlyBrush).Color.ToArgb(), readOnly);
		Assert.DoesNotContain(Color.White.ToArgb(), readOnly);
	}

	public class FailingColumn : DataGridTextBoxColumn
	{
		public bool Fail;
		public FailingColumn() { MappingName = "Name"; }
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			// Setting Fail makes every paint of this column throw.
			if (Fail) throw new InvalidOperationException("paint");
			base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
		}
	}

	public class PaintedGrid : RepairableDataGrid
	{
		/// <summary>
		/// Calls OnPaint directly with a bitmap's graphics, so the grid's own paint path, including
		/// its handling of failures, is captured.
		/// </summary>
		public Color[] PaintedColours() { return LegacyGridTests.PaintedColours((g, r) => OnPaint(new PaintEventArgs(g, ClientRectangle))); }
	}

	[Fact]
	public void J29_RepairableDataGrid_draws_a_red_cross_when_painting_fails()
	{
		PaintedGrid repairable = new PaintedGrid();
		FailingColumn column = new FailingColumn();
		DataGridTableStyle tableStyle = new DataGridTableStyle { MappingName = "Orders" };
		tableStyle.GridColumnStyles.Add(column);
		repairable.TableStyles.Add(tableStyle);
		repairable.DataSource = orders;
		form = Ui.Show(repairable);

		Assert.DoesNotContain(Color.Red.ToArgb(), repairable.PaintedColours().Select(c => c.ToArgb()));
		// A new size gets a new trial bitmap, and the old one is disposed.
		Bitmap trial = (Bitmap)typeof(RepairableDataGrid).GetField("_dummyImage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(repairable);
		form.Width += 10;
		repairable.PaintedColours();
		// Reading Width from a disposed Bitmap throws ArgumentException, which is how the disposal
		// is detected.
		Assert.Throws<ArgumentException>(() => trial.Width);
		column.Fail = true;
		// Once the column throws, the grid paints a red cross instead of letting the exception
		// escape.
		Assert.Contains(Color.Red.ToArgb(), repairable.PaintedColours().Select(c => c.ToArgb()));
	}

	[Fact]
	public void J30_DataGridToolTip_shows_the_header_under_the_mouse()
	{
		DataGridTextBoxColumn name = new DataGridTextBoxColumn { MappingName = "Name", HeaderText = "Наименование", Width = 100 };
		Show(name);
		DataGridToolTip tip = new DataGridToolTip(grid);
		// The tooltip object is private, so reflection reads it to check the text shown.
		ToolTip toolTip = (ToolTip)typeof(DataGridToolTip).GetField("toolTip", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tip);

		Rectangle header = grid.GetCellBounds(0, 0);
		// The cursor is placed 5 pixels above the first cell, inside the column header;
		// OnMouseMove is protected and is invoked by reflection with zero coordinates, so the
		// cursor position set here is what places the mouse over the header.
		Cursor.Position = grid.PointToScreen(new Point(header.X + 10, header.Y - 5));
		grid.GetType().GetMethod("OnMouseMove", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0) });
		Assert.Equal("Наименование", toolTip.GetToolTip(grid));

		Assert.Same(style, DataGridStyles.GetGridStyle(grid));
		// With DataMember cleared and the table renamed, the data source name follows the table
		// name and the same style is still found.
		grid.DataMember = "";
		orders.TableName = "Other";
		Assert.Equal("Other", DataGridStyles.GetDataSourceName(grid));
		Assert.Same(style, DataGridStyles.GetGridStyle(grid));
	}
}
