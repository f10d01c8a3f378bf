/*
 * Icon choice for a tooltip: none, info, warning or error.
 */
namespace PrilaNo.Gui {
	public enum TooltipIcon {
		None,
		Info,
		Warning,
		Error,
	}
}
