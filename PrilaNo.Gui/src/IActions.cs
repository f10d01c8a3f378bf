/*
 * Pairs a collection of action items with a collection of tool items.
 */
namespace PrilaNo.Gui {
	public interface IActions {
		IActionItems ActionItems { get; }
		IToolItems ToolItems { get; }
	}
}
