/*
 * A tree browser that also returns named extra settings for a given value.
 */
namespace PrilaNo.Gui {
	public interface ITreeBrowserExtended : ITreeBrowser {
		object GetExtended(string name, object value);
	}
}
