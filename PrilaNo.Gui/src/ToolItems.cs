/*
 * A read-only list of tool items with a typed indexer, and a separator item that does nothing, has
 * an empty caption and image name, and is always enabled.
 */
using System.Collections;
using System.Windows.Forms;

namespace PrilaNo.Gui {
	public class ToolItems : ReadOnlyCollectionBase, IToolItems {
		public ToolItems(IToolItem[] items) {
			InnerList.AddRange(items);
		}

		public IToolItem this[int index] {
			get { return (IToolItem)InnerList[index]; }
		}
	}

	public class SeparatorToolItem : IToolItem {
		public void Execute() { }
		public string Caption { get { return ""; } }
		public string ImageName { get { return ""; } }
		public bool IsEnabled { get { return true; } }
		public ToolBarButtonStyle Style { get { return ToolBarButtonStyle.Separator; } }
	}
}
