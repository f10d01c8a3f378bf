/*
 * Binds a control to a property descriptor and an object instance.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace PrilaNo.Gui.PropertyBoxDataGrid {
	public interface IControlInitializing {
		void Init(PropertyDescriptor propertyDescriptor, object instance);
		Control Control { get; }
	}
}
