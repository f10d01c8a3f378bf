/*
 * Runs a form of type TForm on its own background thread with its own message loop. RunInNewThread
 * starts that thread once, restarting it only after it has died, and on later calls brings a
 * minimized form back to normal. The form field is shared between the calling thread and the form
 * thread.
 */
namespace PrilaNo.Gui
{
	using System;
	using System.Windows.Forms;
	using System.Threading;
	using PrilaNo.Diagnostics;
	using TorteBex.Library;

	public class FormHlp
	{		
		public class FormCreator<TForm> where TForm : Form,new()
		{
			TForm form;
			Thread formThread;
			object locker;

			public FormCreator()
			{
				locker = new object();
			}

			private void CreateForm()
			{
				ThreadMonitor.RegisterCurrentThread();
				form = null;
                TForm frm = new TForm();

                if (formThread != null)
                {
                    formThread.Name = frm.Name;
                }

                frm.Show();

                // The form is published only after Show, so RunInNewThread never touches a form
                // that is still being built.
                form = frm;
				// цикл обработки сообщений
				while (true)
				{
					try
					{
						Application.DoEvents();						
						// A closed form ends the loop before WaitMessage, which would wait for
						// ever once no window of this thread is left.
						if (frm.IsDisposed)
							break;
						Native.WaitMessage();
					}
					catch (Exception ex)
					{
						// Exceptions from message handling are traced, and the loop keeps running.
						TraceHlp.WriteException(ex);
					}
				}
			}

			public void RiseForm()
			{
				try
				{
					// Only a minimized form is restored and activated; a normal or maximized one
					// is left as it is.
					if (form.WindowState == FormWindowState.Minimized)
					{
						form.WindowState = FormWindowState.Normal;
						form.Activate();
					}
				}
				catch (Exception ex)
				{
					TraceHlp.WriteException(ex);					
				}
			}


			public void RunInNewThread()
			{
				try
				{							
					if (formThread != null && !formThread.IsAlive)
						formThread = null;

					if (formThread == null)
					{
						form = null;
						formThread = new Thread(new ThreadStart(CreateForm));
						formThread.IsBackground = true;
						formThread.Start();
					}


					// Right after a thread is started, form is still null, so the first call only
					// creates the form. Later calls marshal RiseForm onto the form's thread
					// through Invoke.
					if (form != null && !form.IsDisposed)
						form.Invoke(new Executter(RiseForm));						
					
				}
				catch (Exception ex)
				{
					TraceHlp.WriteException(ex);
				}
			}										

			public ThreadPriority? Priority
			{				
				get
				{
					if (formThread != null)
						return formThread.Priority;

					return null;
				}

				set
				{
					// Setting null while a thread exists throws from the nullable cast, and that
					// exception is not caught here.
					if (formThread != null)
						formThread.Priority = (ThreadPriority)value;					
				}
			}
		}
	}
}
