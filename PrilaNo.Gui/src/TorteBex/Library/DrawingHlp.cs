/*
 * Drawing helpers for Windows Forms painting: StringFormat builders, mapping a HorizontalAlignment
 * to a StringAlignment, painting a property value as text, growing a rectangle, and finding a
 * control's screen location.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using PrilaNo.Gui;

namespace TorteBex.Library {
	public static class DrawingHlp {
		public static StringFormat CreateStringFormat(StringAlignment alignment, StringAlignment lineAlignment) {
			StringFormat format = new StringFormat();
			format.Alignment = alignment;
			format.LineAlignment = lineAlignment;
			return format;
		}

		public static StringFormat CreateStringFormat(StringAlignment alignment, StringAlignment lineAlignment, StringFormatFlags flags) {
			StringFormat format = CreateStringFormat(alignment, lineAlignment);
			format.FormatFlags = flags;
			return format;
		}

		public static StringAlignment ConvertToStringAlignment(HorizontalAlignment alignment) {
			switch (alignment) {
				case HorizontalAlignment.Center: return StringAlignment.Center;
				// Right becomes Far; Left and any value not listed become Near.
				case HorizontalAlignment.Right: return StringAlignment.Far;
			}
			return StringAlignment.Near;
		}

		/// <summary>
		/// Fills the bounds with the back brush and draws the value's text in them.
		/// </summary>
		public static void PaintStringValue(PaintValueEventArgs e, StringFormat format, Font font, Brush foreBrush, Brush backBrush) {
			// The background is filled first so the text is drawn over it.
			e.Graphics.FillRectangle(backBrush, e.Bounds);
			e.Graphics.DrawString(PropertyBox.ConvertValueToString(e.Context, e.Value), font, foreBrush, e.Bounds, format);
		}

		public static Rectangle TransformRectangle(Rectangle rectangle, int border) {
			// Rectangle is a struct, so Inflate changes only this copy; a border of 2 turns (10,
			// 10, 50, 20) into (8, 8, 54, 24).
			rectangle.Inflate(border, border);
			return rectangle;
		}

		/// <summary>
		/// The screen point of the control's outer top-left corner.
		/// </summary>
		public static Point GetControlLocation(Control control) {
			// A control with no parent is taken as top-level, so its Location is already in screen
			// coordinates.
			if (control.Parent == null) return control.Location;
			return control.Parent.PointToScreen(control.Location);
		}
	}
}
