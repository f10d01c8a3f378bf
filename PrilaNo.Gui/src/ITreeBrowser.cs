/*
 * Gives the name and the child collection of any tree member.
 */
using System.Collections;

namespace PrilaNo.Gui {
	public interface ITreeBrowser {
		ICollection Childs(object member);
		string Name(object member);
	}
}
