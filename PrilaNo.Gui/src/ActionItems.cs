/*
 * A collection of action items, filled by the constructor or by Add and read by index; duplicates
 * are kept as given.
 */
using System.Collections;

namespace PrilaNo.Gui {
	#region ActionItems
	public class ActionItems : ReadOnlyCollectionBase, IActionItems {
		public ActionItems() { }
		public ActionItems(IActionItem[] items) {
			InnerList.AddRange(items);
		}

		public void Add(IActionItem item) {
			InnerList.Add(item);
		}

		public IActionItem this[int index] {
			get { return (IActionItem)InnerList[index]; }
		}
	}
	#endregion
}
