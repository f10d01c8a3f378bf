/*
 * A SimpleColumn that answers the "ColumnType" extension with DataGridViewImageColumn, asking for
 * an image column; every other extension query goes to the base column.
 */
using System.Windows.Forms;
using TorteBex.Library;

namespace PrilaNo.Gui {
	public class SimpleImageColumn<T> : SimpleColumn<T> {
		public SimpleImageColumn(string name, Getter<object, T> getter, params ColumnExtensionAttribute[] extensions) : base(name, getter, extensions) { }
		public SimpleImageColumn(string name, Getter<object, T> getter, int initialWidth, params ColumnExtensionAttribute[] extensions) : base(name, getter, initialWidth, extensions) { }
		public override object GetExtended(string ext) {
			switch (ext) {
				case "ColumnType": return typeof(DataGridViewImageColumn);
			}
			return base.GetExtended(ext);
		}
	}
}
