/*
 * Captures a control and its visible children into a bitmap, then lets callers annotate that
 * bitmap and save it. ResetBitmap paints a white background and recursively draws each control at
 * its offset within the captured control. Annotation methods map a control to bitmap coordinates
 * through GetControlCoord and draw on the same bitmap. Annotations therefore build up until the
 * next ResetBitmap, and SaveScreenShot writes the current state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrilaNo.Gui;
using TorteBex.Library;
using System.Diagnostics;
using System.Drawing.Drawing2D;

namespace PrilaNo.Gui
{
    public class ScreenShot
    {
        /// <summary>
        /// Replaced on each ResetBitmap; annotations always target whichever bitmap is current.
        /// </summary>
        Bitmap bitmap;
        Control screenControl;

        public ScreenShot(Control screenControl)
        {
            this.screenControl = screenControl;
            // Captures immediately, so the control must already have a non-zero size.
            ResetBitmap();
        }

        /// <summary>
        /// The arrow tip sits at the control's top-left corner plus displacement, and the drawing
        /// is rotated by arrowAngle degrees about that tip. The triangle rises from the tip to a
        /// base height px above it. The caption is anchored at the base's centre, so it rotates
        /// with the arrow.
        /// </summary>
        public void DrawCaptionWithArrow(Control control, Point displacement, float arrowAngle, string caption, Font font, Brush brush)
        {
            Graphics g = Graphics.FromImage(bitmap);
            Rectangle rect = new Rectangle(GetControlCoord(control), control.Size);
            Point point = new Point(rect.X + displacement.X, rect.Y + displacement.Y);

            // Saving and restoring the state keeps the translation and rotation from leaking into
            // later drawing on this Graphics.
            GraphicsState state = g.Save();
            g.TranslateTransform(point.X,point.Y);
            g.RotateTransform(arrowAngle);
            // For a 12 px font, height is 18 and halfBase is 6, so the arrow base is 12 px
            // wide.
            int height = (int) (font.GetHeight(g)*1.5);
            int halfBase = height/3;

            Point[] arrow = new Point[] { new Point(0, 0),
                new Point(-halfBase,-height),
                new Point(halfBase,-height),
                new Point(0,0)
            };
            g.FillPolygon(brush,arrow);
            StringFormat format = DrawingHlp.CreateStringFormat(StringAlignment.Center, StringAlignment.Far);
            g.DrawString(caption, font, brush, new Point(0, - height), format);
            g.Restore(state);
            format.Dispose();
            g.Dispose();
        }

        private static Bitmap DrawControlToBitmap(Control c)
        {
            Bitmap bitmap = new Bitmap(c.Width, c.Height);
            // DrawToBitmap renders the control as it currently appears into a new bitmap of its
            // size. The caller disposes the result.
            c.DrawToBitmap(bitmap, new Rectangle(0, 0, c.Width, c.Height));
            return bitmap;
        }

        public void DrawCursor(Point coord)
        {
            // Uses the current cursor, drawn at its own size with its top-left at coord in bitmap
            // coordinates.
            using (Graphics gr = Graphics.FromImage(bitmap))
                Cursor.Current.Draw(gr, new System.Drawing.Rectangle(coord, Cursor.Current.Size));
        }

        /// <summary>
        /// Draws a rectangle around the control, adjusted by border through DrawingHlp. The caption
        /// is centred in that rectangle over a filled ellipse.
        /// </summary>
        public void DrawFrame(Control control, Pen pen, int border, string caption, Brush captionBrush, Brush backgroundBrush, Font font)
        {
            Graphics gr = Graphics.FromImage(bitmap);
            Rectangle rect = DrawingHlp.TransformRectangle(new Rectangle(GetControlCoord(control), control.Size), border);
            gr.DrawRectangle(pen, rect);


            SizeF size = gr.MeasureString(caption, font);
            // Shrinks the measured text box by 2 px and 4 px so the ellipse hugs the glyphs rather
            // than the padded measurement.
            size = new SizeF(size.Width - 2, size.Height - 4);
            RectangleF ellipse = new RectangleF(
                rect.X + rect.Width / 2 - size.Width / 2 - 0.5f,
                rect.Y + (rect.Height / 2 - size.Height / 2), size.Width, size.Height);
            gr.FillEllipse(backgroundBrush, ellipse);
            StringFormat fmt = DrawingHlp.CreateStringFormat(StringAlignment.Center, StringAlignment.Center);
            gr.DrawString(caption, font, captionBrush, rect, fmt);
            fmt.Dispose();
            gr.Dispose();
        }

        public void DrawPicture(Bitmap picture, Point coord)
        {
            using (Graphics gr = Graphics.FromImage(bitmap))
                gr.DrawImage(picture, coord);
        }

        /// <summary>
        /// Both locations come from the same helper, so their difference is the control's offset in
        /// the screenshot. A captured control at (100,50) and a child at (130,80) gives (30,30).
        /// </summary>
        public Point GetControlCoord(Control control)
        {
            Point screenControlLocation = DrawingHlp.GetControlLocation(ScreenControl);
            Point controlLocation = DrawingHlp.GetControlLocation(control);
            return new Point(controlLocation.X - screenControlLocation.X, controlLocation.Y - screenControlLocation.Y);
        }

        /// <summary>
        /// Converts a point in c's client coordinates to coordinates relative to c's outer
        /// top-left. This includes any border or caption offset; top-level controls use their
        /// Location directly.
        /// </summary>
        private static Point PointToWindow(Control c, Point p)
        {
            Point point;
            if (c.Parent == null)
            {
                point = c.Location;
            }
            else
            {
                point = c.Parent.PointToScreen(c.Location);
            }
            return (c.PointToScreen(p) - ((Size)point));
        }

        private static void PrintControl(Control control, Graphics g)
        {
            // The control's own image goes at the current origin, which the caller has translated
            // to the control's position.
            using (Bitmap image = DrawControlToBitmap(control))
                g.DrawImage(image, 0, 0);
            if (control.Controls.Count > 0)
            {
                System.Drawing.Drawing2D.GraphicsContainer container = g.BeginContainer();
                try
                {
                    Rectangle clipRect = RectangleToWindow(control, control.ClientRectangle);
                    // Children are clipped to the parent's client area, translated into window
                    // coordinates. Children scrolled or placed outside it are cut off as on
                    // screen.
                    g.IntersectClip(clipRect);
                    // Controls index 0 is the front of the z-order. Drawing from the last index to
                    // the first therefore paints the front-most child last, on top.
                    for (int i = control.Controls.Count - 1; i >= 0; i--)
                    {
                        Control child = control.Controls[i];
                        if (child.Visible)
                        {
                            Point delta = PointToWindow(control, child.Location);
                            g.TranslateTransform(delta.X, delta.Y);
                            PrintControl(child, g);
                            // Undoing the translation returns to the parent's origin before the
                            // next sibling is placed.
                            g.TranslateTransform(-delta.X, -delta.Y);
                        }
                    }
                }
                finally
                {
                    // Ending the container restores the clip set above, even if drawing a child
                    // throws.
                    g.EndContainer(container);
                }
            }
        }

        private static Rectangle RectangleToWindow(Control c, Rectangle r)
        {
            return new Rectangle(PointToWindow(c, r.Location), r.Size);
        }

        public void ResetBitmap()
        {
            bitmap = new Bitmap(ScreenControl.Width, ScreenControl.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // White first, so areas no control paints come out white rather than transparent.
                g.Clear(Color.White);
                PrintControl(ScreenControl,g);
            }
        }

        public void SaveScreenShot()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.AddExtension = true;
            DateTime today = DateTime.Today;
            // Suggested name is the control's name, then today's day, month and year joined by
            // underscores, without leading zeros.
            saveFileDialog.FileName = String.Format("{0}_{1}_{2}_{3}",ScreenControl.Name , today.Day , today.Month , today.Year);
            saveFileDialog.Filter = "(*.png)|*.png|All files (*.*)|*.*";
            try
            {
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Only a confirmed dialog writes the file; cancelling does nothing.
                    bitmap.Save(saveFileDialog.FileName);
                }
            }
            catch (Exception e)
            {
                // Dialog or save errors are traced and shown to the user.
                Trace.WriteLine(e);
                MessageBox.Show(e.Message);
            }
        }

        public Bitmap Bitmap
        {
            get
            {
                return bitmap;
            }
        }

        public Control ScreenControl
        {
            get
            {
                return screenControl;
            }
        }
    }
}
