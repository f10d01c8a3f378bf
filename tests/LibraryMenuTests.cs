/*
 * Tests menu collections that turn a design core's scheme library headers into menu items, one per
 * header in list order; clicking an item passes its header text to the scheme editor.
 */
using System.Linq;
using MasterOpc.Configurator.GUI;
using MasterOpc.Engine;
using Xunit;

public class LibraryMenuTests
{
	readonly DesignCore core = new DesignCore();
	readonly DesignSchemeEditor editor = new DesignSchemeEditor();

	public LibraryMenuTests()
	{
		// Driver and custom headers are kept in separate lists, and each menu shows only its own.
		core.SchemeLibraryManager.DriverSchemeLibraryHeaders.AddRange(new[] { "Modbus RTU", "ОВЕН" });
		core.SchemeLibraryManager.CustomSchemeLibraryHeaders.Add("Моя схема");
	}

	[Fact]
	public void J5_Driver_library_menu_hands_the_header_to_the_editor()
	{
		LibraryMenuItemsCollection menu = new DriverLibraryMenuItemsCollection(core, editor);
		Assert.Equal(new[] { "Modbus RTU", "ОВЕН" }, Enumerable.Range(0, menu.Count).Select(i => menu[i].Text));
		menu[1].PerformClick();
		Assert.Equal(new object[] { "ОВЕН" }, editor.InsertedSchemes.Cast<object>());
	}

	[Fact]
	public void J6_Custom_library_menu_holds_the_users_headers()
	{
		LibraryMenuItemsCollection menu = new CustomLibraryMenuItemsCollection(core, editor);
		Assert.Equal("Моя схема", menu[0].Text);
		Assert.Equal(1, menu.Count);
		menu[0].PerformClick();
		Assert.Equal(new object[] { "Моя схема" }, editor.InsertedSchemes.Cast<object>());
	}

	[Fact]
	public void An_empty_library_gives_an_empty_menu()
	{
		// A new core has no headers, so the collection has no items.
		Assert.Empty(new DriverLibraryMenuItemsCollection(new DesignCore(), editor));
	}
}
