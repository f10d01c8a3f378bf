using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace PrilaNo.Diagnostics {
	public static class Native {
		[DllImport("user32.dll", EntryPoint = "WaitMessage")]
		static extern bool User32WaitMessage();

		/// <summary>Waits for a message with user32; where there is no user32 (Mono on Linux) it sleeps a few milliseconds.</summary>
		public static bool WaitMessage() {
			if (Environment.OSVersion.Platform != PlatformID.Win32NT) {
				Thread.Sleep(5);
				return true;
			}
			return User32WaitMessage();
		}
	}
}
