using System;
using System.Windows.Forms;

namespace PrilaNo.Gui {
	/// <summary>
	/// Base of the synchronizers that refresh a control from its data on a Forms timer.
	/// </summary>
	public abstract class ControlSynchronizer : IDisposable {
		Timer timer = new Timer();

		protected ControlSynchronizer() {
			timer.Tick += timer_Tick;
		}

		/// <summary>
		/// Takes the interval from UpdateInterval_ForSync and starts the timer, from the beginning
		/// of a period when restart is set.
		/// </summary>
		protected void UpdateTimer(bool restart) {
			if (restart) timer.Stop();
			timer.Interval = (int)UpdateInterval_ForSync.TotalMilliseconds;
			timer.Start();
		}

		protected virtual void timer_Tick(object sender, EventArgs e) { }

		public virtual void Dispose() {
			timer.Stop();
			timer.Dispose();
		}

		protected abstract Control Control_ForSync { get; }
		protected abstract TimeSpan UpdateInterval_ForSync { get; }
	}
}
