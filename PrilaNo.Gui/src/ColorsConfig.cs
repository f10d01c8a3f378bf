using System.Drawing;

namespace PrilaNo.Gui {
	/// <summary>
	/// The brushes the grid columns paint with, shared by the whole program.
	/// </summary>
	public class ColorsConfig {
		public static readonly ColorsConfig Current = new ColorsConfig();
		public Brush ReadOnlyBrush = SystemBrushes.Control;
		public Brush AlertBrush = Brushes.Red;
	}
}
