/*
 * Holds a form's position, size and window state. Two instances are equal when both are minimized,
 * or when top, left, width and height match, since && binds before || in Equals.
 */
using System;
using System.Windows.Forms;

namespace PrilaNo.Gui {
	public class DockMainFormInfo {
		public int Height;
		public int Left;
		public int Top;
		public int Width;
		public FormWindowState WindowState;

		public override bool Equals(object obj) {
			if (!(obj is DockMainFormInfo)) {
				return base.Equals(obj);
			}
			else {
				DockMainFormInfo other = obj as DockMainFormInfo;
				return other.WindowState == this.WindowState && this.WindowState == FormWindowState.Minimized || other.Top == this.Top && other.Left == this.Left
					&& other.Width == this.Width
					&& other.Height == this.Height;
			}
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}
}
