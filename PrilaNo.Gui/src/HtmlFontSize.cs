/*
 * Named HTML font sizes whose positions index DataGridExport's CSS keyword table, so their order
 * matters.
 */
namespace PrilaNo.Gui {
	public enum HtmlFontSize {
		xx_small
		, x_small
		, small
		, smaller
		, medium
		, large
		, larger
		, x_large
		, xx_large
	}
}
