/*
 * Turns action items into WinForms MenuItem objects, choosing by each item's interface. Active
 * items become clickable entries whose enabled state comes from the item. Groups become submenus,
 * built recursively from their children. Any other item becomes a disabled entry.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace PrilaNo.Gui {
	public class ActionProvider {
		#region Readonly fields
		IActionItems items;
		public ActionProvider(IActionItems items) { this.items = items; }
		/// <summary>
		/// Builds new menu items on every read.
		/// </summary>
		public MenuItem[] MenuItems { get { return GetMenuItems(items); } }
		#endregion
		#region Нативный GetHandler
		static public MenuItem GetMenuItem(IActionItem item) {
			// This check comes before IGroupActionItem, so an item that implements both becomes a
			// clickable entry without a submenu.
			if (item is IActiveActionItem) { return GetActiveMenuItem((IActiveActionItem)item); }
			if (item is IGroupActionItem) {	return GetGroupMenuItem((IGroupActionItem)item); }
			return GetSimpleMenuItem(item);
		}
		
		static public MenuItem[] GetMenuItems(IActionItems items) {
			if (items == null) { return new MenuItem[0]; }
			ArrayList stack = new ArrayList();
			foreach (IActionItem item in items) { stack.Add(GetMenuItem(item));  }
			return (MenuItem[])stack.ToArray(typeof(MenuItem));
		}

		static public MenuItem GetActiveMenuItem(IActiveActionItem item) {
			MenuItem menuItem = new MenuItem(item.Caption);
			menuItem.Enabled = item.IsEnabled;
			menuItem.Click += new EventHandler(item.Execute);
			return menuItem;
		}
		static public MenuItem GetGroupMenuItem(IGroupActionItem item) { return new MenuItem(item.Caption, GetMenuItems(item.Items)); }
		static public MenuItem GetSimpleMenuItem(IActionItem item) {
			MenuItem menuItem = new MenuItem(item.Caption);
			// An empty caption becomes "-", which a MenuItem shows as a separator line.
			if (item.Caption == "") { menuItem.Text = "-"; }
			menuItem.Enabled = false;
			return menuItem;
		}
		#endregion
	}
}
