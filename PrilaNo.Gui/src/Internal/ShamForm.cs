using System.Windows.Forms;

namespace PrilaNo.Gui.Internal {
	/// <summary>
	/// A borderless form that holds an editor's drop-down control under its PropertyBox.
	/// </summary>
	class ShamForm : Form {
		public ShamForm(Control control) {
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			ClientSize = control.Size;
			Controls.Add(control);
		}

		public void RemoveControl(Control control) {
			Controls.Remove(control);
		}
	}
}
