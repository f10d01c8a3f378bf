/*
 * Builds toolbar items for action items. A caption of "-" becomes a separator; anything else
 * becomes a button whose image is looked up by item name, with the caption shown as text only when
 * there is no image, and always as the tooltip. Active items follow IsEnabled and run Execute on
 * click, group items get no handler, and simple items are always disabled.
 */
using System.Windows.Forms;

namespace PrilaNo.Gui
{
	public class ToolStripProvider : StripProvider
	{
		INamedImages namedImages;

		public ToolStripProvider(IActionItems items, INamedImages namedImages) : base(items)
		{
			this.namedImages = namedImages;
		}

		protected override ToolStripItem GetActiveStripItem(IActiveActionItem item)
		{
			if (item.Caption == "-") {
				return new ToolStripSeparator();
			}
			ToolStripItem menuItem = GetToolStripItem(item);
			menuItem.Enabled = item.IsEnabled;
			menuItem.Click += item.Execute;
			return menuItem;
		}

		protected override ToolStripItem GetGroupStripItem(IGroupActionItem item)
		{
			if (item.Caption == "-") {
				return new ToolStripSeparator();
			}
			return GetToolStripItem(item);
		}

		protected override ToolStripItem GetSimpleStripItem(IActionItem item)
		{
			if (item.Caption == "-") {
				return new ToolStripSeparator();
			}
			ToolStripItem menuItem = GetToolStripItem(item);
			menuItem.Enabled = false;
			return menuItem;
		}

		private ToolStripItem GetToolStripItem(IActionItem item)
		{
			ToolStripButton result = new ToolStripButton();
			INamedImage image = namedImages[item.Name];
			if (image != null) {
				result.Image = image.Image;
			}
			else {
				result.Image = null;
				result.Text = item.Caption;
			}
			result.ToolTipText = item.Caption;
			return result;
		}
	}
}
