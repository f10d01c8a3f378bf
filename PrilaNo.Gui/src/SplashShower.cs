using System;
using System.Windows.Forms;
using System.Threading;

namespace PrilaNo.Gui {
	/// <summary>
	/// Класс, управляющий вызовом formSplash
	/// </summary>
	public class SplashShower {
		// main form
		private Form mainForm;
		// splash form
		private Form splashScreen;
		// thread
		private Thread thread;
		/// <summary>
		/// конструктор, принимающий ссылки на formSplash и mainForm
		/// </summary>
		/// <param name="mainForm">mainForm</param>
		/// <param name="splashScreen">formSplash</param>
		public SplashShower(Form mainForm, Form splashScreen) {
			// The Load handler is attached here, so the splash can only close if this object is
			// created before the main form loads.
			this.mainForm = mainForm;
			this.splashScreen = splashScreen;
			// назначаем слушателя по загрузке mainForm
			this.mainForm.Load += new EventHandler(mainForm_Load);
		}
		// обработчик загрузки mainForm
		private void mainForm_Load(object sender, EventArgs e) {
			// активируем её
			mainForm.Activate();
			// выводим на передний план
			mainForm.BringToFront();
			// больше её загрузку мы не слушаем
			mainForm.Load -= new EventHandler(mainForm_Load);
			// т.к. mainForm уже загружена, то заставку мы можем закрыть
			// The splash belongs to its own thread, so it is closed there.
			if ((splashScreen != null) && !splashScreen.IsDisposed) {
				if (splashScreen.InvokeRequired) splashScreen.BeginInvoke(new MethodInvoker(splashScreen.Close));
				else splashScreen.Close();
			}
			// убиваем ссылки
			mainForm = null;
		}
		// вызов заставки в отдельном потоке
		private void RunThread() {
			// выводим заставку
			splashScreen.Show();
			// This thread runs its own message loop for the splash until the form is disposed. The
			// 1 ms sleep keeps the loop from spinning a whole core.
			while ((splashScreen != null) && !splashScreen.IsDisposed) {
				// обрабатываем системные события
				Application.DoEvents();
				// а так же уступаем директивному потоку свой квант
				Thread.Sleep(1);
			}
		}
		/// <summary>
		/// метод для вызова заставки
		/// </summary>
		public void ShowSplash() {
			// создаём отдельный поток
			thread = new Thread(new ThreadStart(RunThread));
			// повышаем ему приоритет
			thread.Priority = ThreadPriority.AboveNormal;
			// вызываем его
			thread.Start();
		}
	}
}
