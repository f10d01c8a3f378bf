/*
 * Declares parameterless delegate types that return a control, a caption, a property descriptor,
 * an instance or an image.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace PrilaNo.Gui {
	public delegate Control ControlDelegate();
	public delegate string CaptionDelegate();
	public delegate PropertyDescriptor GetPropertyDescriptorHandler();
	public delegate object GetInstanceHandler();
	public delegate Image ImageDelegate();
}
