/*
 * An editor control that is shown and closed, reporting its value and whether it was cancelled.
 */
using System.Windows.Forms;

namespace PrilaNo.Gui {
	public interface IEditorService {
		Control Control { get; }
		bool IsActive { get;}
		bool IsCanceled { get;}
		object Value {get;}
		void Close();
		void Show();
		void UpdateApperance();
	}
}
