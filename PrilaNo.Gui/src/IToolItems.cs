/*
 * Indexed, read-only access to a collection of tool items.
 */
using System.Collections;

namespace PrilaNo.Gui {
	public interface IToolItems : ICollection {
		IToolItem this[int index] { get; }
	}
}
