/*
 * Supplies a bitmap, the control it shows, and the rectangles of other controls.
 */
using System.Windows.Forms;
using System.Drawing;

namespace PrilaNo.Gui {
	public interface IScreenShot {
		Bitmap GetBitmap();
		Control ScreenControl { get; }
		Rectangle GetControlCoord(Control control); // Получить относительные координаты контрола
	}
}
