/*
 * Pairs an image with the name used to look it up.
 */
using System.Drawing;

namespace PrilaNo.Gui {
	public interface INamedImage {
		string Name { get; }
		Image Image { get; }
	}
}
