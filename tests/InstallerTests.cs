/*
 * Tests an installer whose Commit and Uninstall start scripts with batch-file names from the
 * folder given by the install_path context parameter. Each test writes executable /bin/sh scripts
 * under those names into a fresh temporary folder, and each script appends its own name to
 * log.txt, so the log shows which scripts ran and in what order. Host imitates an installer host
 * by nesting the installer under a parent that owns the context.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class InstallerTests : IDisposable
{
	/// <summary>
	/// The trailing slash lets file paths be built by plain concatenation.
	/// </summary>
	readonly string folder = Path.Combine(Path.GetTempPath(), "installer-" + Guid.NewGuid().ToString("N")) + "/";

	public InstallerTests() { Directory.CreateDirectory(folder); }

	public void Dispose() { Directory.Delete(folder, true); }

	/// <summary>A script the installer can start: it appends its name to log.txt.</summary>
	void Script(string name, string body = "")
	{
		string path = folder + name;
		// log.txt is a relative path, so it lands in the working directory the script is started
		// in; Log reads it from the folder.
		File.WriteAllText(path, "#!/bin/sh\n" + body + "echo " + name + " >> log.txt\n");
		// A script needs the execute bit before it can be started directly.
		Process.Start("chmod", "+x " + path).WaitForExit();
	}

	string[] Log() { return File.Exists(folder + "log.txt") ? File.ReadAllLines(folder + "log.txt") : new string[0]; }

	/// <summary>Does what an installer host does: a parent with install_path in its context.</summary>
	static Installer Host(string installPath)
	{
		Installer parent = new Installer();
		parent.Context = new InstallContext();
		// A null path leaves the parameter out entirely, which is the case J3 checks.
		if (installPath != null) parent.Context.Parameters["install_path"] = installPath;
		Installer installer = new MyInstallerClass();
		parent.Installers.Add(installer);
		return installer;
	}

	[Fact]
	public void J1_Commit_runs_the_three_scripts_in_order()
	{
		// The sleeps make the first two scripts slow, so the expected log order holds only if each
		// script is waited for before the next one starts.
		Script("Uninstall.bat", "sleep 0.3\n");
		Script("Install-as-exe.bat", "sleep 0.3\n");
		Script("removealltempfiles.bat");
		Installer installer = Host(folder);
		IDictionary state = new Hashtable();
		installer.Install(state);
		installer.Commit(state);
		Assert.Equal(new[] { "Uninstall.bat", "Install-as-exe.bat", "removealltempfiles.bat" }, Log());
	}

	[Fact]
	public void J1_Commit_skips_a_later_script_that_cannot_start()
	{
		// Install-as-exe.bat is missing, so starting it fails and the run goes on to the last
		// script.
		Script("Uninstall.bat");
		Script("removealltempfiles.bat");
		Installer installer = Host(folder);
		IDictionary state = new Hashtable();
		installer.Install(state);
		installer.Commit(state);
		Assert.Equal(new[] { "Uninstall.bat", "removealltempfiles.bat" }, Log());
	}

	[Fact]
	public void J1_Commit_fails_when_Uninstall_bat_cannot_start()
	{
		Script("Install-as-exe.bat");
		Installer installer = Host(folder);
		IDictionary state = new Hashtable();
		installer.Install(state);
		// Without Uninstall.bat, Commit throws and nothing is logged, not even by the later
		// scripts.
		Assert.ThrowsAny<Exception>(() => installer.Commit(state));
		Assert.Empty(Log());
	}

	[Fact]
	public void J2_Uninstall_runs_Uninstall_bat_only()
	{
		Script("Uninstall.bat");
		Script("Install-as-exe.bat");
		Script("removealltempfiles.bat");
		Host(folder).Uninstall(null);
		Assert.Equal(new[] { "Uninstall.bat" }, Log());
	}

	[Fact]
	public void J3_Without_install_path_nothing_runs()
	{
		Script("Uninstall.bat");
		Installer installer = Host(null);
		IDictionary state = new Hashtable();
		installer.Install(state);
		installer.Commit(state);
		installer.Uninstall(null);
		Assert.Empty(Log());
	}

	[Fact]
	public void J4_ShowMessage_shows_an_information_box()
	{
		string title = null, text = null;
		// ShowMessage blocks in a modal box, so a timer started before the call polls the open
		// forms every 300 ms, reads the caption and text, and closes the box so the call can
		// return.
		Timer timer = new Timer { Interval = 300 };
		timer.Tick += delegate {
			Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
			if (box == null) return;
			timer.Stop();
			title = box.Text;
			// Mono's message box keeps its text in this field.
			text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
			box.Close();
		};
		timer.Start();
		MyInstallerClass.ShowMessage("Готово");
		Assert.Equal("MyInstallerClass", title);
		Assert.Equal("Готово", text);
	}
}
