/*
 * Shows the wait cursor on a control from construction until Dispose, which restores the cursor
 * saved at construction.
 */
using System;
using System.Windows.Forms;
namespace PrilaNo.Gui
{
    public class WaitCursorShower : IDisposable
    {
        Control _control;
        Cursor _oldCursor;
        public WaitCursorShower(Control control)
        {
            _oldCursor = control.Cursor;
            _control = control;
            _control.Cursor = Cursors.WaitCursor;
        }


        public void Dispose()
        {
            _control.Cursor = _oldCursor;
        }
    }
}
