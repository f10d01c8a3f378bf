using System;
using System.Collections;
using System.Configuration.Install;

/// <summary>
/// Does an installer host's part for MyInstallerClass: the parent's context holds install_path.
/// Usage: InstallerHost.exe install|uninstall FOLDER/
/// </summary>
static class Program
{
	static int Main(string[] args)
	{
		if (args.Length != 2 || (args[0] != "install" && args[0] != "uninstall")) {
			Console.Error.WriteLine("usage: InstallerHost.exe install|uninstall FOLDER/");
			return 2;
		}
		Installer parent = new Installer();
		parent.Context = new InstallContext();
		parent.Context.Parameters["install_path"] = args[1];
		Installer installer = new MyInstallerClass();
		parent.Installers.Add(installer);
		// Mono's Installer does not pass the calls on to its Installers, so the host calls the child.
		IDictionary state = new Hashtable();
		if (args[0] == "install") {
			installer.Install(state);
			installer.Commit(state);
		} else {
			installer.Uninstall(state);
		}
		return 0;
	}
}
