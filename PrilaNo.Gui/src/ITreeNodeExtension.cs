/*
 * A named setting that applies a value to a TreeNode.
 */
using System.Windows.Forms;

namespace PrilaNo.Gui {
	public interface ITreeNodeExtension {
		void Sync(TreeNode node, object value);
		string Name { get; }
	}
}
