using System;
using System.Windows.Forms;

namespace PrilaNo.Gui
{
    /// <summary>
    /// Suspends control layouting in a using block.
    /// </summary>
    public class SuspendLayouting : IDisposable
    {
        private Control control;
        private bool disposed = false;
        public SuspendLayouting(Control control)
        {
            this.control = control;
            // Layout stays suspended until Dispose runs, so create this in a using block.
            this.control.SuspendLayout();
        }

        public void Dispose()
        {
            // Resume at most once; each SuspendLayout call needs exactly one matching
            // ResumeLayout.
            if (!disposed)
            {
                control.ResumeLayout();
            }
            disposed = true;
            GC.SuppressFinalize(this);
        }

        ~SuspendLayouting()
        { 
            // The finalizer thread must not touch the control: the resume is sent to the control's
            // own thread.
            if (!disposed && control.IsHandleCreated)
                control.BeginInvoke(new MethodInvoker(Dispose));
        }
    }
}
