/*
 * A named setting that applies a value to a DataGridViewColumn.
 */
using System.Windows.Forms;

namespace PrilaNo.Gui {
	public interface IGridColumnExtension {
		void Sync(DataGridViewColumn viewColumn, object value);
		string Name { get; }
	}
}
