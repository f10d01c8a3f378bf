using System.Windows.Forms;

namespace PrilaNo.Gui {
	/// <summary>
	/// The "Format" extension: a string value becomes the column's cell format.
	/// </summary>
	public class FormatExtention : IGridColumnExtension {
		public void Sync(DataGridViewColumn viewColumn, object value) {
			if (value is string) viewColumn.DefaultCellStyle.Format = (string)value;
		}
		public string Name {
			get { return "Format"; }
		}
	}
}
