using System.Collections;

namespace PrilaNo.Gui {
	//
	// IActionItem -- присутсвует везде, 
	// NonVisualComponent возвращает колекцию IActionItem но иногда она может содержать объекты IActiveActionItem 
	// и IGroupActionItem или совмены любые IActionItem-s.
	// Визуализатор NonVisualComponent этого же типа может преобразовать их в MenuStrip или ToolStrip
	#region Interface IActionItem
	public interface IActionItem {
		string Caption { get; }
		string Name { get; }
	}
	#endregion
	#region Interface IActionItems
	/// <summary>
	/// An indexed collection of action items. Entries may be active, group or plain items.
	/// </summary>
	public interface IActionItems : ICollection {
		IActionItem this[int index] { get; }
	}
	#endregion
}
