using System.Collections;

namespace PrilaNo.Gui {
	/// <summary>
	/// A plain tree node: a name and its children.
	/// </summary>
	public class SimpleData {
		public SimpleData(string name, params SimpleData[] childs) {
			Name = name;
			Childs = childs;
		}
		public string Name;
		public ICollection Childs;
	}
}
