// Stand-in for DockPanel Suite 1.x (WeifenLuo.WinFormsUI), which cannot be had here: a form that a
// DockPanel shows inside itself.
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI {
	public class DockContent : Form {
		DockPanel dockPanel;

		/// <summary>
		/// Setting null takes the content off its panel.
		/// </summary>
		public DockPanel DockPanel {
			get { return dockPanel; }
			set {
				if (dockPanel != null && value == null) dockPanel.Remove(this);
				dockPanel = value;
			}
		}

		/// <summary>
		/// A content that is not on a panel counts as hidden.
		/// </summary>
		public bool IsHidden {
			get { return dockPanel == null || !dockPanel.Shows(this); }
			set {
				if (dockPanel == null) return;
				if (value) dockPanel.Remove(this);
				else dockPanel.Add(this);
			}
		}

		public void Show(DockPanel dockPanel) {
			DockPanel = dockPanel;
			IsHidden = false;
		}

		public new void Hide() {
			IsHidden = true;
		}

		protected virtual string GetPersistString() {
			return GetType().ToString();
		}

		internal string PersistValue {
			get { return GetPersistString(); }
		}
	}
}
