/*
 * Tests builders that turn action items into WinForms menus and tool strips. An action item
 * carries a caption, an enabled state and an optional method bound by name on a target object. The
 * providers map each item to a menu entry, a separator for an empty or dash caption, or a submenu
 * for a group, and clicking an entry runs the bound method. Document is the target: its Ran list
 * records every call, and its attributes decide captions, tool settings and which methods count as
 * browsable actions.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using PrilaNo.Gui;
using Xunit;

public class MenuTests
{
	public class Document
	{
		/// <summary>
		/// Each method appends its name, so the tests compare Ran with the expected calls in order.
		/// </summary>
		public List<string> Ran = new List<string>();
		public bool CanSave = true;

		[DisplayName("Сохранить"), Tool("save")]
		public void Save() { Ran.Add("Save"); }

		/// <summary>
		/// Print is private, yet binding by name still finds it and runs it.
		/// </summary>
		[DisplayName("Печать"), Tool("print", ToolBarButtonStyle.ToggleButton)]
		void Print() { Ran.Add("Print"); }

		/// <summary>
		/// Without a DisplayName, binding gives an empty caption and a disabled item.
		/// </summary>
		public void NoCaption() { Ran.Add("NoCaption"); }

		/// <summary>
		/// Of these methods only Export is marked Browsable(true), and it is the single one
		/// GetActions returns, with the method name as its caption.
		/// </summary>
		[Browsable(true)]
		public void Export() { Ran.Add("Export"); }

		[Browsable(false)]
		public void Hidden() { }
	}

	static ActionItems Items(params IActionItem[] items) { return new ActionItems(items); }

	[Fact]
	public void J9_ActionProvider_builds_MenuItem_menus()
	{
		Document doc = new Document();
		IActionItem[] items = {
			new ActiveActionItem(doc, "Save"),
			new ActiveActionItem(false, doc, "Print"),
			new GroupActionItem("Файл", new IActionItem[] { new ActiveActionItem(doc, "Print") }),
			new ActionItem("Справка"),
			new ActionItem(""),
		};
		// ActiveActionItem(false, ...) starts disabled, a plain ActionItem has no method and is
		// disabled, and an empty caption becomes a separator.
		MenuItem[] menu = new ActionProvider(Items(items)).MenuItems;

		Assert.Equal(new[] { "Сохранить", "Печать", "Файл", "Справка", "-" }, Array.ConvertAll(menu, m => m.Text));
		Assert.True(menu[0].Enabled);
		Assert.False(menu[1].Enabled);
		Assert.False(menu[3].Enabled);
		menu[0].PerformClick();
		menu[1].PerformClick();
		menu[2].MenuItems[0].PerformClick();
		// Three clicks leave two calls, since one of the Print entries is disabled.
		Assert.Equal(new[] { "Save", "Print" }, doc.Ran);
	}

	[Fact]
	public void J10_ActiveActionItem_binds_a_method_by_name()
	{
		Document doc = new Document();
		ActiveActionItem save = new ActiveActionItem(doc, "Save");
		Assert.Equal("Сохранить", save.Caption);
		Assert.Equal("Save", save.Name);
		Assert.True(save.IsEnabled);
		save.Execute(null, EventArgs.Empty);
		Assert.Equal(new[] { "Save" }, doc.Ran);

		// Without DisplayName, or without such a method, the item is disabled and runs nothing.
		foreach (ActiveActionItem item in new[] { new ActiveActionItem(doc, "NoCaption"), new ActiveActionItem(doc, "Missing"), new ActiveActionItem(null, "Save") }) {
			Assert.Equal("", item.Caption);
			Assert.False(item.IsEnabled);
			item.Execute(null, EventArgs.Empty);
		}
		Assert.Equal(new[] { "Save" }, doc.Ran);
	}

	[Fact]
	public void J11_ActionGroups_merges_lists_in_order()
	{
		// The empty middle list adds nothing, and the items keep the order of the input lists.
		IActionItems merged = new ActionGroups(new IActionItems[] {
			Items(new ActionItem("a"), new ActionItem("b")), Items(), Items(new ActionItem("c")) }).ActionItems;
		Assert.Equal(3, merged.Count);
		Assert.Equal("abc", merged[0].Caption + merged[1].Caption + merged[2].Caption);
	}

	[Fact]
	public void J12_AttributeActionItem_turns_browsable_methods_into_actions()
	{
		Document doc = new Document();
		IActionItems actions = AttributeActionItem.GetActions(doc);
		Assert.Equal("Export", ((IActionItem)Assert.Single(actions)).Caption);
		((IActiveActionItem)actions[0]).Execute(null, EventArgs.Empty);
		Assert.Equal(new[] { "Export" }, doc.Ran);
		// A null target gives an empty action list.
		Assert.Empty(AttributeActionItem.GetActions(null));
	}

	[Fact]
	public void J13_MenuStripProvider_builds_ToolStripMenuItems()
	{
		Document doc = new Document();
		ToolStripItem[] items = new MenuStripProvider(Items(
			new ActiveActionItem(doc, "Save"),
			new ActionItem("-"),
			new GroupActionItem("Файл", new IActionItem[] { new ActiveActionItem(doc, "Print"), new ActionItem("Пусто") }))).StripItems;

		Assert.Equal("Сохранить", items[0].Text);
		Assert.IsType<ToolStripSeparator>(items[1]);
		ToolStripMenuItem group = (ToolStripMenuItem)items[2];
		// The item without a method stays in the group but is disabled.
		Assert.Equal(2, group.DropDownItems.Count);
		Assert.False(group.DropDownItems[1].Enabled);
		items[0].PerformClick();
		group.DropDownItems[0].PerformClick();
		Assert.Equal(new[] { "Save", "Print" }, doc.Ran);
	}

	[Fact]
	public void J14_ToolStripProvider_builds_buttons_with_named_images()
	{
		Document doc = new Document();
		NamedImages images = new NamedImages();
		images.Add(new NamedImage("Save", new System.Drawing.Bitmap(16, 16)));
		ToolStripItem[] items = new ToolStripProvider(Items(
			new ActiveActionItem(doc, "Save"),
			new ActiveActionItem(doc, "Print"),
			new ActionItem("-"),
			new GroupActionItem("Файл", new IActionItem[] { new ActiveActionItem(doc, "Print") })), images).StripItems;

		// An item with a matching named image shows only the image; Print has no image, so it
		// shows its caption as both text and tooltip.
		Assert.Same(images["Save"].Image, items[0].Image);
		Assert.True(string.IsNullOrEmpty(items[0].Text));
		Assert.Null(items[1].Image);
		Assert.Equal("Печать", items[1].Text);
		Assert.Equal("Печать", items[1].ToolTipText);
		Assert.IsType<ToolStripSeparator>(items[2]);
		Assert.Equal("Файл", items[3].Text);
		items[0].PerformClick();
		Assert.Equal(new[] { "Save" }, doc.Ran);
	}

	/// <summary>
	/// Carries no attributes; the adapter reads the caption, the enabled flag and the action
	/// through the member names passed to it.
	/// </summary>
	public class Command
	{
		public string Title;
		public bool Ready { get; set; }
		public int Runs;
		public void Run() { Runs++; }
	}

	[Fact]
	public void J15_MenuProviderAdapter_builds_menus_from_any_items()
	{
		Command[] commands = { new Command { Title = "Пуск", Ready = true }, new Command { Title = "Стоп" } };
		// Title is a field, Ready a property and Run a method, and all three are named by string.
		MenuItem[] menu = MenuItemsHlp.CreateMenuItems(new MenuProviderAdapter(commands, "Title", "Ready", "Run").MenuItems);

		Assert.Equal(new[] { "Пуск", "Стоп" }, Array.ConvertAll(menu, m => m.Text));
		Assert.True(menu[0].Enabled);
		Assert.False(menu[1].Enabled);
		menu[0].PerformClick();
		Assert.Equal(1, commands[0].Runs);

		// An empty source yields a single separator item.
		MenuItem[] empty = MenuItemsHlp.CreateMenuItems(new MenuProviderAdapter(new Command[0], "Title", "Ready", "Run").MenuItems);
		Assert.Equal("-", Assert.Single(empty).Text);
	}
}
