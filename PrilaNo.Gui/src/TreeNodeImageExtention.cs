/*
 * A node extension named "Image" that sets both ImageIndex and SelectedImageIndex from an int
 * value. This happens only when the value differs from the current ImageIndex; other values are
 * ignored.
 */
using System.Windows.Forms;

namespace PrilaNo.Gui {
	public class TreeNodeImageExtention : ITreeNodeExtension {

		#region ITreeGridControlExtension Members

		public void Sync(TreeNode node, object value) {
			int oldImageIndex = node.ImageIndex;
			if (value is int) {
				if(oldImageIndex != (int)value) {
					node.SelectedImageIndex = (int)value;
					node.ImageIndex = (int)value;
				}

			}
		}
		public string Name {
			get { return "Image"; }
		}
		#endregion
	}
}
