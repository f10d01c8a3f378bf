/*
 * A DataGrid that first paints into an offscreen bitmap the size of its client area, as a trial.
 * If that trial throws, it draws a red-crossed error box instead of the grid. Otherwise it paints
 * onto the real surface and swallows any exception. The bitmap and its Graphics are rebuilt lazily
 * whenever the client size changes, and they are released when the grid is disposed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PrilaNo.Gui
{
    public class RepairableDataGrid : DataGrid
    {
        #region Properties

        private Graphics DummyGraphics
        {
            get
            {
                if (IsMustRefreshDummies)
                    RefreshDummyImage();
                return _dummyGraphics;
            }
        }

        private Bitmap DummyImage
        {
            get
            {
                if (IsMustRefreshDummies)
                    RefreshDummyImage();
                return _dummyImage;
            }
        }

        private bool IsMustRefreshDummies
        {
            get
            {
                // Any size change forces a rebuild. For example, resizing from 200x100 to 300x100
                // makes the next access create a 300x100 bitmap.
                return (_dummyImage == null || _dummyImage.Width != ClientRectangle.Width || _dummyImage.Height != ClientRectangle.Height);
            }
        }

        #endregion
        #region Privates

        Graphics _dummyGraphics;
        Bitmap _dummyImage;
        #endregion

        #region Overrides
        /// <summary>
        /// Dummy image is released before the base dispose; DisposeDummyImage clears the fields, so
        /// a later paint would build a new one.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DisposeDummyImage();
            base.Dispose (disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // The trial paint catches errors before anything touches the screen, so a failing
                // grid shows the error box rather than half-drawn content.
                TryToPaint(e);
            }
            catch (Exception)
            {
                DrawError(e);
                return;
            }

            try
            {
                base.OnPaint(e);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Privates
        private void DrawError(PaintEventArgs e)
        {
            int lineWidth = 2;
            // The 2-pixel border is drawn inset by one pixel and the inside is filled white. The
            // two diagonals then run corner to corner across the full client rectangle.
            Pen errorPen = new Pen(Color.Red, lineWidth);
            Rectangle boundsRectangle = ClientRectangle;
            Rectangle fillRectangle = boundsRectangle;
            fillRectangle.X += 1;
            fillRectangle.Y += 1;
            fillRectangle.Width -= 1;
            fillRectangle.Height -= 1;
            e.Graphics.DrawRectangle(errorPen, fillRectangle.X, fillRectangle.Y, fillRectangle.Width - 1, fillRectangle.Height - 1);
            fillRectangle.Inflate(-1, -1);
            e.Graphics.FillRectangle(Brushes.White, fillRectangle);
            e.Graphics.DrawLine(errorPen, boundsRectangle.Left, boundsRectangle.Top, boundsRectangle.Right, boundsRectangle.Bottom);
            e.Graphics.DrawLine(errorPen, boundsRectangle.Left, boundsRectangle.Bottom, boundsRectangle.Right, boundsRectangle.Top);
            errorPen.Dispose();
        }

        private void DisposeDummyImage()
        {
            if (_dummyGraphics != null)
                _dummyGraphics.Dispose();
            if(_dummyImage != null)
                _dummyImage.Dispose();
            _dummyGraphics = null;
            _dummyImage = null;
        }

        /// <summary>
        /// The previous bitmap and graphics are disposed before they are replaced.
        /// </summary>
        private void RefreshDummyImage()
        {
            DisposeDummyImage();
            // A client area with zero width or height makes the Bitmap constructor throw. OnPaint
            // catches this and takes the DrawError path.
            _dummyImage = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
            _dummyGraphics = Graphics.FromImage(_dummyImage);
        }

        private void TryToPaint(PaintEventArgs e)
        {
            // The real clip rectangle is reused, so the trial paint covers the same region as the
            // real one.
            base.OnPaint(new PaintEventArgs(DummyGraphics, e.ClipRectangle));
        }
        #endregion
    }
}
