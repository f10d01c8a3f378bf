/*
 * Holds two IGridColumn implementations. SimpleColumn reads each value through a getter over the
 * row cast to T, ignores writes, and answers extension queries from its width, its read-only state
 * and its attributes. SimpleNumberColumn holds no value of its own and answers only the alignment
 * query.
 */
using System.Windows.Forms;
using TorteBex.Library;

namespace PrilaNo.Gui {
	/// <summary>
	/// A read-only column whose values come from a getter.
	/// </summary>
	public class SimpleColumn<T> : IGridColumn {
		string name;
		Getter<object, T> getter;
		int initialWidth;
		ColumnExtensionAttribute[] extensions;

		/// <summary>
		/// When no width is given, -1 is stored and later returned for InitialWidth.
		/// </summary>
		public SimpleColumn(string name, Getter<object, T> getter, params ColumnExtensionAttribute[] extensions) : this(name, getter, -1, extensions) { }
		public SimpleColumn(string name, Getter<object, T> getter, int initialWidth, params ColumnExtensionAttribute[] extensions) {
			this.name = name;
			this.getter = getter;
			this.initialWidth = initialWidth;
			this.extensions = extensions;
		}

		public virtual object GetExtended(string ext) {
			// InitialWidth and IsReadOnly are answered before the attributes are searched, so an
			// attribute with either name is never returned.
			switch (ext) {
				case "InitialWidth": return initialWidth;
				case "IsReadOnly": return true;
			}
			foreach (ColumnExtensionAttribute extension in extensions) {
				if (extension.Name == ext) return extension.Value;
			}
			// Alignment falls back to NotSet only when no attribute named Alignment exists; any
			// other unknown name gives null.
			if (ext == "Alignment") return DataGridViewContentAlignment.NotSet;
			return null;
		}
		/// <summary>
		/// The cast throws when the row is of a different type than T.
		/// </summary>
		public object GetValue(object row) { return getter((T)row); }
		public void SetValue(object row, object value) { }
		public string Name { get { return name; } }
	}

	/// <summary>
	/// A column that shows the row's number; the synchronizer and the exports fill it in.
	/// </summary>
	public class SimpleNumberColumn : IGridColumn {
		string name;
		public SimpleNumberColumn(string name) { this.name = name; }

		public object GetExtended(string ext) {
			if (ext == "Alignment") return DataGridViewContentAlignment.NotSet;
			return null;
		}
		public object GetValue(object row) { return null; }
		public void SetValue(object row, object value) { }
		public string Name { get { return name; } }
	}
}
