using System;
using System.Diagnostics;
using System.Windows.Forms;

static class Ui
{
	/// <summary>Runs the Forms message loop for the given time, so that timers tick.</summary>
	public static void Pump(int milliseconds)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (watch.ElapsedMilliseconds < milliseconds) {
			Application.DoEvents();
			System.Threading.Thread.Sleep(5);
		}
	}

	/// <summary>A shown form holding the control.</summary>
	public static Form Show(Control control)
	{
		Form form = new Form();
		control.Dock = DockStyle.Fill;
		form.Controls.Add(control);
		form.Show();
		Pump(50);
		return form;
	}
}
