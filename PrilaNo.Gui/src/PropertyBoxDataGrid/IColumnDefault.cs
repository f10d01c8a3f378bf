/*
 * A column name with an optional default width.
 */
namespace PrilaNo.Gui.PropertyBoxDataGrid {
	public interface IColumnDefault {
		string ColumnName { get; }
		int? Width { get; }
	}
}
