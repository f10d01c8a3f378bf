using System.Runtime.InteropServices;

namespace PrilaNo.Diagnostics {
	public static class Native {
		[DllImport("user32.dll")]
		public static extern bool WaitMessage();
	}
}
