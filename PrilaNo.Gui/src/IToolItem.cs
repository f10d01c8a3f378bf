/*
 * A toolbar entry with a caption, an image name, an enabled state and a button style.
 */
using System.Windows.Forms;

namespace PrilaNo.Gui {
	public interface IToolItem {
		void Execute();
		string Caption { get; }
		string ImageName { get; }
		bool IsEnabled { get; }
		ToolBarButtonStyle Style { get; }
	}
}
