using System;

namespace PrilaNo.Gui {
	/// <summary>
	/// A named column setting, read through IGridColumn.GetExtended.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
	public class ColumnExtensionAttribute : Attribute {
		public ColumnExtensionAttribute(string name, object value) {
			Name = name;
			Value = value;
		}
		public string Name { get; private set; }
		public object Value { get; private set; }
	}
}
