/*
 * Checks how methods marked with DisplayName and Tool attributes become toolbar buttons. ToolItem
 * reads one method of a target object, and ToolItems and ToolGroups gather items, with groups
 * joined by separators. ToolProvider turns the items into ToolBarButtons whose image indexes are
 * looked up by name in NamedImages. Clicks go through the static ToolProvider.ToolBarButtonClick,
 * which runs the button's method on its target. The last check reads images embedded in the test
 * assembly under a name prefix.
 */
using System.Drawing;
using System.Windows.Forms;
using PrilaNo.Gui;
using Xunit;

public class ToolbarTests
{
	public class Document
	{
		/// <summary>
		/// Counts Save calls, so it shows whether a click ran the method.
		/// </summary>
		public int Saved;

		/// <summary>
		/// The Tool name is also the image name, and with no style given the button is a
		/// PushButton.
		/// </summary>
		[System.ComponentModel.DisplayName("Сохранить"), Tool("Save")]
		public void Save() { Saved++; }

		[System.ComponentModel.DisplayName("Вид"), Tool("View", ToolBarButtonStyle.ToggleButton)]
		public void View() { }

		/// <summary>
		/// With no Tool attribute there is no image name, so the button's ImageIndex is -1.
		/// </summary>
		[System.ComponentModel.DisplayName("Без картинки")]
		public void Plain() { }
	}

	[Fact]
	public void J16_ToolProvider_makes_ToolBarButtons_that_run_their_items()
	{
		Document doc = new Document();
		// View is added first and Save second, so View gets index 0 and Save index 1, as the next
		// assertion expects.
		NamedImages images = new NamedImages(new INamedImage[] { new NamedImage("View", new Bitmap(16, 16)), new NamedImage("Save", new Bitmap(16, 16)) });
		ToolBarButton[] buttons = new ToolProvider(new ToolItems(new IToolItem[] {
			new ToolItem(doc, "Save"), new ToolItem(doc, "View"), new ToolItem(false, doc, "Plain") }), images).ToolBarButtons;

		// The third item is built with false first, and its button is expected to be disabled.
		Assert.Equal(new[] { 1, 0, -1 }, System.Array.ConvertAll(buttons, b => b.ImageIndex));
		Assert.Equal(ToolBarButtonStyle.PushButton, buttons[0].Style);
		Assert.Equal(ToolBarButtonStyle.ToggleButton, buttons[1].Style);
		Assert.Equal("Сохранить", buttons[0].ToolTipText);
		Assert.False(buttons[2].Enabled);
		ToolProvider.ToolBarButtonClick(new ToolBarButtonClickEventArgs(buttons[0]));
		Assert.Equal(1, doc.Saved);

		// The separator between two groups runs nothing.
		ToolBarButton[] grouped = new ToolProvider(new ToolGroups(new IToolItems[] {
			new ToolItems(new IToolItem[] { new ToolItem(doc, "Save") }), new ToolItems(new IToolItem[] { new ToolItem(doc, "View") }) }).ToolItems, images).ToolBarButtons;
		// The grouped buttons are Save, separator, View. Clicking index 1 must leave Saved at 1.
		ToolProvider.ToolBarButtonClick(new ToolBarButtonClickEventArgs(grouped[1]));
		Assert.Equal(1, doc.Saved);
	}

	[Fact]
	public void J17_ToolGroups_puts_separators_only_between_non_empty_groups()
	{
		Document doc = new Document();
		ToolItems empty = new ToolItems(new IToolItem[0]);
		// Five groups, three of them empty at the start, middle and end. Only one separator
		// appears, between the two non-empty ones, giving four items.
		IToolItems merged = new ToolGroups(new IToolItems[] {
			empty, new ToolItems(new IToolItem[] { new ToolItem(doc, "Save") }), empty,
			new ToolItems(new IToolItem[] { new ToolItem(doc, "View"), new ToolItem(doc, "Plain") }), empty }).ToolItems;

		Assert.Equal(new[] { ToolBarButtonStyle.PushButton, ToolBarButtonStyle.Separator, ToolBarButtonStyle.ToggleButton, ToolBarButtonStyle.PushButton },
			new[] { merged[0].Style, merged[1].Style, merged[2].Style, merged[3].Style });
		Assert.Equal(4, merged.Count);
	}

	[Fact]
	public void J18_NamedImage_loads_embedded_images_by_prefix()
	{
		INamedImages images = NamedImage.LoadFromResourses("Tests.Images.");
		Assert.Equal(2, images.Count);
		Bitmap save = (Bitmap)images["Save"].Image;
		// Pixel (0,0) of the embedded Save image is fully transparent and pixel (1,0) is pure
		// blue.
		Assert.Equal(0, save.GetPixel(0, 0).A);
		Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), save.GetPixel(1, 0).ToArgb());
		// Save and Open hold indexes 0 and 1 in either order, so their sum is 1.
		Assert.Equal(1, images.FindIndexByName("Save") + images.FindIndexByName("Open"));
		Assert.Equal(-1, images.FindIndexByName("Missing"));

		// A second image under a name already held is dropped.
		images.Add(new NamedImage("Save", new Bitmap(4, 4)));
		// The duplicate name leaves the image list at two images and keeps the first bitmap.
		Assert.Equal(2, images.ImageList.Images.Count);
		Assert.Same(save, images["Save"].Image);
	}
}
