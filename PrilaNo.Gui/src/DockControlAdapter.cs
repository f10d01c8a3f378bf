using System.Windows.Forms;
using WeifenLuo.WinFormsUI;

namespace PrilaNo.Gui {
	/// <summary>
	/// A dock window that hosts one control, saved in the layout under PersistString.
	/// </summary>
	public class DockControlAdapter : DockContent {
		Control innerControl;

		public Control InnerControl {
			get { return innerControl; }
			set {
				innerControl = value;
				Text = value.Text;
				value.Dock = DockStyle.Fill;
				Controls.Add(value);
			}
		}

		public string PersistString { get; set; }

		protected override string GetPersistString() {
			return PersistString;
		}
	}
}
