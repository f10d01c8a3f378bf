/*
 * Builds ToolStrip menu items from action items for StripProvider. For every kind of item, a
 * caption of "-" becomes a separator. Active items get their text, enabled state and Execute as
 * the click handler. Groups become menu items whose drop-downs come from GetStripItems over their
 * children, and plain items become disabled text entries.
 */
using System;
using System.Windows.Forms;

namespace PrilaNo.Gui {
	public class MenuStripProvider : StripProvider{
		public MenuStripProvider(IActionItems items) : base(items) { }
		protected override ToolStripItem GetActiveStripItem(IActiveActionItem item) {
			// This check comes first, so even an active item captioned "-" gets no click handler.
			if (item.Caption == "-") {
				return new ToolStripSeparator();
			}
			ToolStripMenuItem menuItem = new ToolStripMenuItem();
			menuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
			menuItem.Text = item.Caption;
			menuItem.Enabled = item.IsEnabled;
			menuItem.Click += new EventHandler(item.Execute);
			return menuItem;
		}
		protected override ToolStripItem GetGroupStripItem(IGroupActionItem item) {
			if (item.Caption == "-") {
				return new ToolStripSeparator();
			}
			ToolStripMenuItem group = new ToolStripMenuItem();
			group.DisplayStyle = ToolStripItemDisplayStyle.Text;
			group.Text = item.Caption;
			group.DropDownItems.AddRange(GetStripItems(item.Items));
			return group;
		}

		protected override ToolStripItem GetSimpleStripItem(IActionItem item) {
			if (item.Caption == "-") {
				return new ToolStripSeparator();
			}
			ToolStripItem menuItem = new ToolStripMenuItem();
			menuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
			menuItem.Text = item.Caption;
			menuItem.Enabled = false;
			return menuItem;
		}
	}
}
