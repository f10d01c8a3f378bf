/*
 * Fills a DesignCore's driver and custom scheme library headers from two comma-separated
 * arguments, then builds both library menu collections over that core and an editor. It prints
 * each menu item's text, clicks the first driver item if there is one, and finally prints the
 * headers the editor holds.
 */
using System;
using MasterOpc.Configurator.GUI;
using MasterOpc.Engine;

/// <summary>
/// Builds the scheme library menus over a core whose headers come from the command line.
/// Usage: LibraryMenusExample.exe "driver1,driver2" "custom1,custom2"
/// </summary>
static class Program
{
	static int Main(string[] args)
	{
		if (args.Length != 2) {
			Console.Error.WriteLine("usage: LibraryMenusExample.exe DRIVER_HEADERS CUSTOM_HEADERS (comma-separated)");
			return 2;
		}
		DesignCore core = new DesignCore();
		// RemoveEmptyEntries drops empty parts, so "a,,b" gives two headers and an empty argument
		// gives none.
		core.SchemeLibraryManager.DriverSchemeLibraryHeaders.AddRange(args[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
		core.SchemeLibraryManager.CustomSchemeLibraryHeaders.AddRange(args[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
		DesignSchemeEditor editor = new DesignSchemeEditor();
		LibraryMenuItemsCollection drivers = new DriverLibraryMenuItemsCollection(core, editor);
		LibraryMenuItemsCollection customs = new CustomLibraryMenuItemsCollection(core, editor);

		for (int i = 0; i < drivers.Count; i++) Console.WriteLine("driver: " + drivers[i].Text);
		for (int i = 0; i < customs.Count; i++) Console.WriteLine("custom: " + customs[i].Text);
		if (drivers.Count > 0) drivers[0].PerformClick();
		foreach (object header in editor.InsertedSchemes) Console.WriteLine("inserted: " + header);
		return 0;
	}
}
