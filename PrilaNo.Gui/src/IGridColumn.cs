/*
 * Reads and writes a row's value and looks up named column settings.
 */
namespace PrilaNo.Gui {
	public interface IGridColumn {
		object GetExtended(string ext);
		object GetValue(object row);
		void SetValue(object row, object value);
		string Name { get; }
	}
}
