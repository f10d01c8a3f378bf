using System.Collections.Generic;
using System.Threading;

namespace PrilaNo.Diagnostics {
	public static class ThreadMonitor {
		static readonly List<Thread> threads = new List<Thread>();

		public static void RegisterCurrentThread() {
			// Threads may register at the same time, so adds go under the list's own lock.
			lock (threads) threads.Add(Thread.CurrentThread);
		}
	}
}
