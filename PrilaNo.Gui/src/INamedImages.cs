/*
 * A collection of named images, searchable by name and convertible to an ImageList.
 */
using System.Collections;
using System.Windows.Forms;

namespace PrilaNo.Gui {
	public interface INamedImages : ICollection {
		void Add(INamedImage image);
		int FindIndexByName(string name);
		ImageList ImageList { get; }
		INamedImage this[string name] { get;}
	}
}
