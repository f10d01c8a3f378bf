/*
 * Tests DockContentManager on a real form. Open builds a form with a dock panel, two managed
 * windows (a log text box and a properties label) and the manager's window menu, optionally
 * starting from a given layout stream. The tests switch windows through the menu items. They then
 * check that closing the form writes the layout and main-form files, and that reopening, or
 * loading a saved combined file, restores which windows show and the form's bounds.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PrilaNo.Gui;
using WeifenLuo.WinFormsUI;
using Xunit;

public class DockingTests : IDisposable
{
	static readonly string layoutFile = Path.Combine(Application.StartupPath, "Layout.user.config");
	static readonly string mainFile = Path.Combine(Application.StartupPath, "Main.Layout.user.config");

	TextBox log;
	Label props;
	Form main;
	DockContentManager manager;
	ToolStripMenuItem menu;

	/// <summary>
	/// The constructor runs Dispose so each test starts without layout files left by an earlier
	/// test; File.Delete does nothing when the file is missing.
	/// </summary>
	public DockingTests() { Dispose(); }

	public void Dispose()
	{
		if (main != null) main.Dispose();
		File.Delete(layoutFile);
		File.Delete(mainFile);
	}

	void Open(TorteBex.Library.Getter<Stream> layout = null)
	{
		if (main != null) main.Dispose();
		main = new Form { StartPosition = FormStartPosition.Manual };
		DockPanel panel = new DockPanel { Dock = DockStyle.Fill };
		main.Controls.Add(panel);
		manager = layout == null ? new DockContentManager(panel, main, true) : new DockContentManager(panel, main, true, () => layout(), null);
		log = new TextBox();
		props = new Label();
		manager.AddControl(log, "log", "Журнал");
		manager.AddControl(props, "props", "Свойства");
		menu = manager.GenerateMenu();
		main.Show();
		Ui.Pump(200);
	}

	/// <summary>
	/// A managed control's parent is its dock window, so shown means that window is not hidden.
	/// </summary>
	static bool Shown(Control control) { return !((DockContent)control.Parent).IsHidden; }

	ToolStripItem Item(string text) { return menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == text); }

	[Fact]
	public void J36_DockContentManager_windows_menu_and_saved_layout()
	{
		Open();
		Assert.True(Shown(log) && Shown(props));
		Assert.IsType<DockControlAdapter>(log.Parent);

		Item("Журнал").PerformClick();
		Assert.False(Shown(log));
		Item("Показать все").PerformClick();
		Assert.True(Shown(log));
		Assert.False(manager.AllowRedocking);
		Item("Закрепить").PerformClick();
		Assert.True(manager.AllowRedocking);
		// The default-layout item is absent because Open built this manager without a layout
		// source.
		Assert.DoesNotContain(menu.DropDownItems.Cast<ToolStripItem>(), i => i.Text == "Расположить по умолчанию");

		// Closing saves which windows show and where the main form stands; the next start brings both back.
		Item("Свойства").PerformClick();
		main.SetBounds(40, 50, 500, 400);
		Ui.Pump(100);
		main.Close();
		Assert.True(File.Exists(layoutFile) && File.Exists(mainFile));
		Open();
		Assert.True(Shown(log));
		Assert.False(Shown(props));
		Assert.Equal(new[] { 40, 50, 500, 400 }, new[] { main.Left, main.Top, main.Width, main.Height });
	}

	[Fact]
	public void J36_Default_layout_and_the_combined_file()
	{
		// Only props is listed, so starting from this layout shows props and leaves log hidden.
		string layout = "<DockPanel><Content PersistString=\"props : System.Windows.Forms.Label\" /></DockPanel>";
		Open(() => new MemoryStream(Encoding.UTF8.GetBytes(layout)));
		Assert.False(Shown(log));
		Assert.True(Shown(props));
		Item("Показать все").PerformClick();
		Item("Расположить по умолчанию").PerformClick();
		// Returning to the default layout hides log again, even after Show all.
		Assert.False(Shown(log));

		string file = Path.GetTempFileName();
		try {
			Item("Журнал").PerformClick();
			Item("Свойства").PerformClick();
			main.SetBounds(60, 70, 520, 420);
			Ui.Pump(100);
			manager.NewSaveConfiguration(file);
			Item("Показать все").PerformClick();
			main.SetBounds(0, 0, 300, 300);
			Ui.Pump(100);
			manager.NewLoadConfiguration(file);
			Assert.True(Shown(log));
			Assert.False(Shown(props));
			Assert.Equal(new[] { 60, 70, 520, 420 }, new[] { main.Left, main.Top, main.Width, main.Height });
		} finally {
			File.Delete(file);
		}
	}
}
