/*
 * An action item with child items, shown as a submenu.
 */
namespace PrilaNo.Gui {
	public interface IGroupActionItem : IActionItem {
		IActionItems Items { get; }
	}
}
