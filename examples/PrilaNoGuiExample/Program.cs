/*
 * Builds a main form from a dock panel, a menu strip and a status strip, and binds a DataGridView
 * to a list of measurements through a DataGridViewSynchronizer. It puts the grid into a dock
 * window through DockContentManager, adds that manager's window menu, and attaches a ClickOnceIcon
 * to the status label before running the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PrilaNo.Gui;
using TorteBex.Library;
using WeifenLuo.WinFormsUI;

/// <summary>
/// A main form with a dock window whose grid shows a few measurements, the "Окна" menu and the
/// ClickOnce status icon.
/// </summary>
static class Program
{
	public class Measurement
	{
		[Column("Канал")]
		public string Channel { get; set; }
		/// <summary>
		/// The Format extension's value is a standard numeric format string; N2 shows two decimals,
		/// so 21.5 appears as 21.50.
		/// </summary>
		[Column("Значение"), ColumnExtension("Format", "N2")]
		public double Value { get; set; }
	}

	[STAThread]
	static void Main()
	{
		List<Measurement> measurements = new List<Measurement> {
			new Measurement { Channel = "Давление", Value = 101.325 },
			new Measurement { Channel = "Температура", Value = 21.5 },
			new Measurement { Channel = "Расход", Value = 3.75 },
		};

		Form main = new Form { Name = "Main", Text = "PrilaNo.Gui", Width = 640, Height = 420 };
		DockPanel dockPanel = new DockPanel { Dock = DockStyle.Fill };
		MenuStrip menu = new MenuStrip();
		StatusStrip status = new StatusStrip();
		ToolStripStatusLabel updateLabel = new ToolStripStatusLabel();
		status.Items.Add(updateLabel);
		main.Controls.Add(dockPanel);
		main.Controls.Add(menu);
		main.Controls.Add(status);
		main.MainMenuStrip = menu;

		DataGridView grid = new DataGridView { Name = "measurements" };
		DataGridViewSynchronizer sync = new DataGridViewSynchronizer(grid);
		sync.Browser = new SimpleBrowser(ColumnBinder.GetColumns(typeof(Measurement)));
		// The link is a lambda over the list, so every call returns the list as it stands at that
		// moment.
		sync.DataLink = () => measurements;

		DockContentManager manager = new DockContentManager(dockPanel, main, true);
		manager.AddControl(grid, "measurements", "Измерения");
		menu.Items.Add(manager.GenerateMenu());
		new ClickOnceIcon(new ClickOnceHlp(), updateLabel);

		Application.Run(main);
	}
}
