/*
 * Tests a grid binding component that fills a virtual-mode DataGridView from a live list of orders
 * through a browser of column descriptions. It also tests the attribute column reader, layout
 * persistence, the header menu, cell markers and the export helpers. Each grid test builds its
 * grid through Synchronize, which gives the grid a per-instance unique name, shows it on a form
 * named Main, binds the shared orders list and pumps messages so the first refresh has happened
 * before any assertion. The layout tests depend on the config file name built from the form and
 * grid names, and Dispose deletes that file so saved layouts do not carry into other tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using PrilaNo.Gui;
using TorteBex.Library;
using Xunit;

/// <summary>
/// xUnit creates a new instance for each test and calls Dispose after it, so orders, gridName and
/// forms start afresh every time.
/// </summary>
public class GridTests : IDisposable
{
	/// <summary>
	/// Row type for the column binder: three properties carry Column attributes, NotAColumn is a
	/// plain public field, and Shade is a getter-only property; J22 checks that GetAutoColumns
	/// yields five columns with Shade read-only while GetColumn finds nothing for NotAColumn.
	/// </summary>
	public class Order
	{
		/// <summary>
		/// The display name and the width of 120 come back through GetExtended, and the header
		/// shows the display name while the grid column keeps the name Product, which the layout
		/// tests index by.
		/// </summary>
		[Column("Товар", InitialWidth = 120)]
		public string Product { get; set; }
		/// <summary>
		/// Price has no display name, so its header is the property name; the N2 format is attached
		/// as a separate extension, not as a Column property.
		/// </summary>
		[Column(Alignment = DataGridViewContentAlignment.MiddleRight), ColumnExtension("Format", "N2")]
		public double Price { get; set; }
		/// <summary>
		/// This makes GetExtended("IsReadOnly") true for Count, while Price reports false.
		/// </summary>
		[Column(IsReadOnly = true)]
		public int Count { get; set; }
		public string NotAColumn;
		public Color Shade { get { return Count > 1 ? Color.Red : Color.Empty; } }
	}

	/// <summary>A grid that asks for the header's context menu as a right click would.</summary>
	public class Grid : DataGridView
	{
		/// <summary>
		/// Row index -1 with column 0 is the header cell; whatever handler answers the event stores
		/// its menu in the args, and that menu is returned, or null if no handler set one.
		/// </summary>
		public ContextMenuStrip HeaderMenu()
		{
			DataGridViewCellContextMenuStripNeededEventArgs e = new DataGridViewCellContextMenuStripNeededEventArgs(0, -1);
			OnCellContextMenuStripNeeded(e);
			return e.ContextMenuStrip;
		}
	}

	/// <summary>
	/// DataLink hands this same list to the synchronizer, so tests change it directly and expect
	/// the grid to follow; the first order has Count 1 and the second Count 3, which decide the
	/// marker colours and export styles later.
	/// </summary>
	readonly List<Order> orders = new List<Order> {
		new Order { Product = "Чай", Price = 1.5, Count = 1 },
		new Order { Product = "Кофе", Price = 2.25, Count = 3 },
	};
	/// <summary>
	/// The N format has no dashes, so the name is a valid control name and, joined with the form
	/// name Main, gives each test instance its own layout file.
	/// </summary>
	readonly string gridName = "grid" + Guid.NewGuid().ToString("N");
	readonly List<Form> forms = new List<Form>();

	public void Dispose()
	{
		foreach (Form form in forms) form.Dispose();
		// The synchronizer keeps the column layout in StartupPath as
		// Main.<gridName>.Columns.user.config; deleting it stops saved widths from reaching later
		// tests.
		string file = Path.Combine(Application.StartupPath, "Main." + gridName + ".Columns.user.config");
		if (File.Exists(file)) File.Delete(file);
	}

	DataGridViewSynchronizer Synchronize(DataGridView grid, IGridBrowser browser, Getter<Stream> defaultLayout = null)
	{
		// The grid and form names are both set before the synchronizer is created; the layout
		// tests look for a file named from both.
		grid.Name = gridName;
		Form form = Ui.Show(grid);
		form.Name = "Main";
		forms.Add(form);
		DataGridViewSynchronizer sync = new DataGridViewSynchronizer(grid, defaultLayout);
		sync.Browser = browser;
		sync.DataLink = () => orders;
		// With a 50 ms update interval, the 300 ms pump leaves room for several timer ticks, so
		// columns and rows exist when the caller starts asserting.
		sync.UpdateInterval = TimeSpan.FromMilliseconds(50);
		Ui.Pump(300);
		return sync;
	}

	/// <summary>
	/// The given columns come first, followed by Order's attribute columns Product, Price and
	/// Count; a null argument is passed through into the browser as it is.
	/// </summary>
	static SimpleBrowser Browser(params IGridColumn[] first)
	{
		SimpleBrowser browser = new SimpleBrowser(first);
		browser.Columns.AddRange(ColumnBinder.GetColumns(typeof(Order)));
		return browser;
	}

	[Fact]
	public void J19_DataGridViewSynchronizer_shows_and_edits_the_rows()
	{
		DataGridView grid = new DataGridView();
		// A null column takes no place: the cells still show their own columns.
		DataGridViewSynchronizer sync = Synchronize(grid, Browser(new SimpleNumberColumn("№"), null));

		Assert.True(grid.VirtualMode);
		// The null column adds no grid column, so Price sits at index 2 and its header is the
		// property name while Product shows its display name.
		Assert.Equal(new[] { "№", "Товар", "Price", "Count" }, new[] { grid.Columns[0].HeaderText, grid.Columns[1].HeaderText, grid.Columns[2].HeaderText, grid.Columns[3].HeaderText });
		Assert.Equal(2, grid.RowCount);
		// The number column shows the 1-based position of the row, so the row at index 1 shows 2.
		Assert.Equal(2, grid.Rows[1].Cells[0].Value);
		Assert.Equal("Кофе", grid.Rows[1].Cells[1].Value);

		// Adding to a List raises no event, so the grid picks up the third row only on a later
		// timer tick during the pump.
		orders.Add(new Order { Product = "Сок" });
		Ui.Pump(300);
		Assert.Equal(3, grid.RowCount);

		// The text is built with the current culture's decimal separator, so it parses as 7.5 in
		// any culture and is written back to orders[0].Price through the Price column.
		grid.Rows[0].Cells[2].Value = "7,5".Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
		Assert.Equal(7.5, orders[0].Price);

		// Selecting grid row 1 maps to the order at list index 1; setting SelectedRow to the third
		// order then moves the selection to its row.
		grid.ClearSelection();
		grid.Rows[1].Selected = true;
		Assert.Same(orders[1], sync.SelectedRow);
		Assert.Equal(new object[] { orders[1] }, sync.SelectedRows);
		sync.SelectedRow = orders[2];
		Assert.Same(orders[2], sync.SelectedRow);
		sync.Dispose();
	}

	/// <summary>
	/// Puts the ColumnInfo elements first and any version elements after them inside
	/// ArrayOfColumnInfo; an empty versions string gives a layout with no ComponentVersionInfo at
	/// all.
	/// </summary>
	static Stream Layout(string versions, params string[] columns)
	{
		return new MemoryStream(Encoding.UTF8.GetBytes("<ArrayOfColumnInfo>" + string.Concat(columns) + versions + "</ArrayOfColumnInfo>"));
	}

	/// <summary>
	/// The element order is Index, Name, Visible, Width, while the format arguments are name,
	/// index, width, visible; for example ("Count", 2, 80, false) gives
	/// &lt;Index&gt;2&lt;/Index&gt;&lt;Name&gt;Count&lt;/Name&gt;&lt;Visible&gt;false&lt;/Visible&gt;&lt;Width&gt;80&lt;/Width&gt;.
	/// </summary>
	static string ColumnInfo(string name, int index, int width, bool visible = true)
	{
		return string.Format("<ColumnInfo><Index>{1}</Index><Name>{0}</Name><Visible>{3}</Visible><Width>{2}</Width></ColumnInfo>", name, index, width, visible ? "true" : "false");
	}

	[Fact]
	public void J20_Column_layout_is_saved_restored_and_reset()
	{
		// Mono's DataGridView keeps DisplayIndex at the column's index, so the order is not checked here.
		Getter<Stream> defaultLayout = () => Layout("", ColumnInfo("Product", 0, 60), ColumnInfo("Price", 1, 70), ColumnInfo("Count", 2, 80, false));
		DataGridView grid = new DataGridView();
		// No saved file exists yet, so the default layout applies: Product is 60 wide and Count is
		// hidden.
		DataGridViewSynchronizer sync = Synchronize(grid, Browser(), defaultLayout);
		string file = Path.Combine(Application.StartupPath, "Main." + gridName + ".Columns.user.config");
		Assert.Equal(60, grid.Columns["Product"].Width);
		Assert.False(grid.Columns["Count"].Visible);

		grid.Columns["Count"].Visible = true;
		grid.Columns["Price"].Width = 140;
		// Changing visibility and width leads to an automatic save, and the pump gives it time to
		// write the file before the check.
		Ui.Pump(300);
		Assert.True(File.Exists(file));
		sync.Dispose();

		// The next start restores the saved layout.
		DataGridView next = new DataGridView();
		// The second grid gets the same name, so it reads the saved file; the saved width of 140
		// and the visible Count win over the default layout.
		DataGridViewSynchronizer nextSync = Synchronize(next, Browser(), defaultLayout);
		Assert.Equal(140, next.Columns["Price"].Width);
		Assert.True(next.Columns["Count"].Visible);

		// The reset reads the default layout again, so Price returns to 70 and Count is hidden
		// once more.
		nextSync.ResetColumnConfigToDefault();
		Assert.Equal(70, next.Columns["Price"].Width);
		Assert.False(next.Columns["Count"].Visible);
		nextSync.Dispose();
	}

	[Fact]
	public void J20_Layout_saved_under_other_versions_is_ignored()
	{
		string file = Path.Combine(Application.StartupPath, "Main." + gridName + ".Columns.user.config");
		// The file is written before the grid starts and is tagged with a version list that
		// differs from the application's, so its width of 33 must not be applied.
		using (Stream stale = Layout("<ComponentVersionInfo>Other 0.1</ComponentVersionInfo>", ColumnInfo("Price", 1, 33)))
		using (FileStream stream = File.Create(file))
			stale.CopyTo(stream);
		DataGridView grid = new DataGridView();
		DataGridViewSynchronizer sync = Synchronize(grid, Browser());
		Assert.NotEqual(33, grid.Columns["Price"].Width);

		// Tags built from ApplicationHlp.GetVersions match the running application, so the same
		// layout written with these tags is accepted.
		string current = string.Concat(Array.ConvertAll(ApplicationHlp.GetVersions(), v => "<ComponentVersionInfo>" + v + "</ComponentVersionInfo>"));
		sync.Dispose();
		using (Stream fresh = Layout(current, ColumnInfo("Price", 1, 33)))
		using (FileStream stream = File.Create(file))
			fresh.CopyTo(stream);
		DataGridView next = new DataGridView();
		// Synchronize has already pumped and applied the layout before Dispose runs, so the width
		// can be checked on the grid afterwards.
		Synchronize(next, Browser()).Dispose();
		Assert.Equal(33, next.Columns["Price"].Width);
	}

	[Fact]
	public void J21_Header_menu_hides_columns_and_exports()
	{
		// The Grid subclass is needed because OnCellContextMenuStripNeeded is protected.
		Grid grid = new Grid();
		// A null column is left out of the menu and the exports.
		DataGridViewSynchronizer sync = Synchronize(grid, Browser((IGridColumn)null));
		// Auto-save is switched off, so hiding columns in this test writes no layout file.
		sync.ColumnsConfigAutoSaveEnabled = false;
		ContextMenuStrip menu = grid.HeaderMenu();
		// The first menu item holds one entry per column and the second holds the export commands;
		// the null browser column gets no entry.
		ToolStripMenuItem columns = (ToolStripMenuItem)menu.Items[0];
		Assert.Equal(new[] { "Товар", "Price", "Count" }, new[] { columns.DropDownItems[0].Text, columns.DropDownItems[1].Text, columns.DropDownItems[2].Text });
		columns.DropDownItems[1].PerformClick();
		Assert.False(grid.Columns["Price"].Visible);

		// With one column left the last visible one cannot be hidden.
		grid.Columns["Count"].Visible = false;
		ToolStripItemCollection items = ((ToolStripMenuItem)grid.HeaderMenu().Items[0]).DropDownItems;
		// With Price and Count hidden, Product is the last visible column, so its entry is
		// disabled.
		Assert.False(items[0].Enabled);

		string folder = Path.Combine(Path.GetTempPath(), gridName);
		Directory.CreateDirectory(folder);
		// The exports write to the current directory, so it is pointed at a temporary folder and
		// restored in finally even if an export throws.
		string old = Environment.CurrentDirectory;
		Environment.CurrentDirectory = folder;
		try {
			foreach (ToolStripItem export in ((ToolStripMenuItem)grid.HeaderMenu().Items[1]).DropDownItems) export.PerformClick();
		} finally {
			Environment.CurrentDirectory = old;
		}
		// Each export file is named after the grid; the text export's header holds the column
		// names, each followed by a tab.
		Assert.StartsWith("Product\tPrice\tCount\t", File.ReadAllText(Path.Combine(folder, gridName + ".csv")));
		Assert.Contains("<td>Кофе</td>", File.ReadAllText(Path.Combine(folder, gridName + ".html")));
		Assert.Contains("Excel.Sheet", File.ReadAllText(Path.Combine(folder, gridName + ".xls")));
		Directory.Delete(folder, true);
		sync.Dispose();
	}

	[Fact]
	public void J22_ColumnBinder_reads_columns_from_attributes_or_all_members()
	{
		IList<IGridColumn> columns = ColumnBinder.GetColumns(typeof(Order));
		Assert.Equal(new[] { "Product", "Price", "Count" }, new[] { columns[0].Name, columns[1].Name, columns[2].Name });
		Assert.Equal("Товар", columns[0].GetExtended("DisplayName"));
		Assert.Equal(120, columns[0].GetExtended("InitialWidth"));
		Assert.Equal(DataGridViewContentAlignment.MiddleRight, columns[1].GetExtended("Alignment"));
		Assert.Equal("N2", columns[1].GetExtended("Format"));
		Assert.Equal(false, columns[1].GetExtended("IsReadOnly"));
		Assert.Equal(true, columns[2].GetExtended("IsReadOnly"));
		Assert.Null(ColumnBinder.GetColumn(typeof(Order), "NotAColumn"));

		Order order = new Order();
		ColumnBinder.GetColumn(typeof(Order), "Count").SetValue(order, "12");
		Assert.Equal(12, order.Count);
		columns[2].SetValue(order, "не число");
		Assert.Equal(12, order.Count);

		IList<IGridColumn> all = ColumnBinder.GetAutoColumns(typeof(Order));
		Assert.Equal(5, all.Count);
		Assert.Equal(true, CollectionHlp.Find(all, c => c.Name == "Shade").GetExtended("IsReadOnly"));
	}

	[Fact]
	public void J23_SimpleBrowser_columns_with_format_and_images()
	{
		Bitmap picture = new Bitmap(4, 4);
		DataGridView grid = new DataGridView();
		// The browser holds just these two columns: a computed amount with width 90 and format N1,
		// and an image column.
		DataGridViewSynchronizer sync = Synchronize(grid, new SimpleBrowser(
			new SimpleColumn<Order>("Сумма", o => o.Price * o.Count, 90, new ColumnExtensionAttribute("Format", "N1")),
			new SimpleImageColumn<Order>("Значок", o => picture)));
		sync.ColumnsConfigAutoSaveEnabled = false;

		Assert.Equal("N1", grid.Columns[0].DefaultCellStyle.Format);
		Assert.Equal(90, grid.Columns[0].Width);
		Assert.True(grid.Columns[0].ReadOnly);
		Assert.IsType<DataGridViewImageColumn>(grid.Columns[1]);
		// Row 1 has price 2.25 and count 3, giving 6.75.
		Assert.Equal(6.75, grid.Rows[1].Cells[0].Value);
		Assert.Same(picture, grid.Rows[1].Cells[1].Value);
		// GetRows given something that is not a list yields an empty sequence.
		Assert.Empty(new SimpleBrowser().GetRows("not a list"));
		sync.Dispose();
	}

	[Fact]
	public void J24_CellMarkers_colour_cells_and_set_tooltips()
	{
		Getter<Color, object> back = row => ((Order)row).Count > 1 ? Color.Yellow : Color.White;
		Getter<Color?, object> fore = row => ((Order)row).Count > 1 ? Color.Red : (Color?)null;
		Getter<string, object> tip = row => "x" + ((Order)row).Count;
		DataGridView grid = new DataGridView();
		DataGridViewSynchronizer sync = Synchronize(grid, new SimpleBrowser(new SimpleColumn<Order>("Товар", o => o.Product,
			new ColumnExtensionAttribute("CellsBackColor", back), new ColumnExtensionAttribute("CellsFontColor", fore), new ColumnExtensionAttribute("CellsToolTip", tip))));
		sync.ColumnsConfigAutoSaveEnabled = false;
		// Each call hooks one marker kind into the synchronizer, and the column's extension
		// getters supply the value for each row.
		CellMarkers.SupportBackColor(sync);
		CellMarkers.SupportFontColor(sync);
		CellMarkers.SupportToolTip(sync);
		List<Color[]> seen = new List<Color[]>();
		// Records the back and fore colours each CellFormatting call ends with; the checks below
		// read the last entry.
		grid.CellFormatting += (s, e) => seen.Add(new[] { e.CellStyle.BackColor, e.CellStyle.ForeColor });

		// Reading FormattedValue raises CellFormatting for that cell; row 1 has Count 3, so the
		// back colour is Yellow and the font colour Red.
		object unused = grid.Rows[1].Cells[0].FormattedValue;
		Assert.Equal(new[] { Color.Yellow, Color.Red }, seen[seen.Count - 1]);
		Color defaultFore = grid.DefaultCellStyle.ForeColor;
		// Row 0 has Count 1: the back getter returns White, and the null font colour leaves the
		// grid's default fore colour in place.
		unused = grid.Rows[0].Cells[0].FormattedValue;
		Assert.Equal(new[] { Color.White, defaultFore }, seen[seen.Count - 1]);
		Assert.Equal("x1", grid.Rows[0].Cells[0].ToolTipText);
		sync.Dispose();
	}

	[Fact]
	public void J25_DataGridExport_writes_text_HTML_and_Excel()
	{
		Getter<Color?, object> back = row => ((Order)row).Count > 1 ? Color.Yellow : (Color?)null;
		Getter<Color, object> fore = row => Color.FromArgb(255, 240, 200);
		IGridColumn[] columns = {
			new SimpleNumberColumn("№"),
			ColumnBinder.GetColumn(typeof(Order), "Product"),
			ColumnBinder.GetColumn(typeof(Order), "Price"),
			new SimpleColumn<Order>("Цвет", o => o.Count, new ColumnExtensionAttribute("CellsBackColor", back), new ColumnExtensionAttribute("CellsFontColor", fore), new ColumnExtensionAttribute("Alignment", DataGridViewContentAlignment.TopCenter)),
			new SimpleImageColumn<Order>("Значок", o => o.Count > 1 ? new Bitmap(2, 2) : null),
		};
		// An empty product becomes an empty field in the text export and &nbsp; in the HTML
		// export.
		orders[0].Product = "";
		string file = Path.GetTempFileName();
		try {
			DataGridExport.ExportToCSV(file, columns, orders);
			// The text export is UTF-16 with a byte-order mark; its lines are tab-separated with a
			// trailing tab, the header uses column names rather than display names, and image
			// cells print the type name or nothing for a null image.
			Assert.Equal(Encoding.Unicode.GetPreamble(), new ArraySegment<byte>(File.ReadAllBytes(file), 0, 2));
			Assert.Equal(new[] { "№\tProduct\tPrice\tЦвет\tЗначок\t", "1\t\t1.5\t1\t\t", "2\tКофе\t2.25\t3\tSystem.Drawing.Bitmap\t" },
				File.ReadAllLines(file, Encoding.Unicode));

			DataGridExport.ExportToHTML(file, HtmlFontSize.large, "Заказы", columns, orders);
			string html = File.ReadAllText(file);
			Assert.Contains("<title>Заказы</title>", html);
			Assert.Contains("<table style=\"font-size:large;border-collapse:collapse\"", html);
			Assert.Contains("<td>Товар</td>", html);
			// The Replace lets the check pass in cultures that write 2,25; the MiddleRight
			// alignment from Price's attribute becomes valign middle and align right.
			Assert.Contains("<td valign=\"middle\" align=\"right\">2.25</td>", html.Replace("2,25", "2.25"));
			Assert.Contains("<td>&nbsp;</td>", html);
			// TopCenter becomes valign top and align center; Count 3 picks Yellow, and the fore
			// colour 255, 240, 200 is written in hex as FFF0C8.
			Assert.Contains("<td valign=\"top\" align=\"center\" style=\"background-color:Yellow;color:#FFF0C8\">3</td>", html);
			Assert.Contains("data:image/png;base64,", html);

			// A numeric size is written in points.
			DataGridExport.ExportToHTML(file, 12, "", columns, orders);
			Assert.Contains("font-size:12pt;", File.ReadAllText(file));

			DataGridExport.ExportToExcelML(file, "Заказы", columns, orders);
			string excel = File.ReadAllText(file);
			Assert.Contains("urn:schemas-microsoft-com:office:excel", excel);
			Assert.Contains("font-size:14pt;", excel);
			// The conditional comment closes before the table.
			Assert.InRange(excel.IndexOf("<!--[if gte mso 9]>"), 0, excel.IndexOf("<![endif]-->"));
			Assert.InRange(excel.IndexOf("<![endif]-->"), 0, excel.IndexOf("<table"));
		} finally {
			File.Delete(file);
		}
	}
}
