using System.Collections.Generic;
using System.Reflection;

namespace TorteBex.Library {
	public static class ApplicationHlp {
		/// <summary>
		/// "Name Version" of the running program (when there is one) and of this library.
		/// </summary>
		public static string[] GetVersions() {
			List<string> versions = new List<string>();
			Assembly entry = Assembly.GetEntryAssembly();
			if (entry != null) versions.Add(GetVersion(entry));
			versions.Add(GetVersion(typeof(ApplicationHlp).Assembly));
			return versions.ToArray();
		}

		static string GetVersion(Assembly assembly) {
			AssemblyName name = assembly.GetName();
			return name.Name + " " + name.Version;
		}
	}
}
