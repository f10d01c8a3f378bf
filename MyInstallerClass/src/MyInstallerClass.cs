using System.ComponentModel;
using System.Configuration.Install;
using System.Collections;
using System;
using System.Windows.Forms;
[RunInstaller(true)]
public class MyInstallerClass : Installer
{
    public MyInstallerClass()
    {

        this.Committed += new InstallEventHandler(MyInstaller_Committed);
        this.Committing += new InstallEventHandler(MyInstaller_Committing);
        this.BeforeUninstall += new InstallEventHandler(MyInstaller_BeforeUninstall);
    }
    //Supporting Functions Section
    private void MyInstaller_Committing(object sender, InstallEventArgs e)
    {
    }
    private void MyInstaller_Committed(object sender, InstallEventArgs e)
    {
    }
    private void MyInstaller_BeforeUninstall(object sender, InstallEventArgs e)
    {
    }
    //End Supporting Functions Section
    //Overriding functions section
    public override void Install(IDictionary savedState)
    {
        base.Install(savedState);
    }
    /// <summary>
    /// Install does nothing extra, so the scripts run only after the whole transaction is
    /// committed, never during Install.
    /// </summary>
    public override void Commit(IDictionary savedState)
    {
        base.Commit(savedState);
        RegisterServer(true);
    }
    public override void Rollback(IDictionary savedState)
    {
        base.Rollback(savedState);
    }
    public static void Main()
    {
    }
    public override void Uninstall(IDictionary savedState)
    {
        // The uninstall script runs before base.Uninstall so the files it needs are still in the
        // folder.
        RegisterServer(false);
        base.Uninstall(savedState);
    }
    //End Overriding functions Section

    //Support Functions Section
    public static void ShowMessage(string msg)
    {
        MessageBox.Show(msg, "MyInstallerClass", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public void RegisterServer(bool is_install)
    {
        //Extract local path of installation of files from what was entered into the embedded context.parameters variable "install_path"
        string installPath = this.Parent.Context.Parameters["install_path"];
        // With no install_path parameter nothing runs and no error is raised.
        if (installPath != null)
        {
            //Create a process variable object to execute the Uninstall or Install batch files
            System.Diagnostics.ProcessStartInfo processInfo = new System.Diagnostics.ProcessStartInfo();
            System.Diagnostics.Process process = new System.Diagnostics.Process();

            //Assign the batch file information to it and start the process
            processInfo.FileName = installPath + "Uninstall.bat";
            processInfo.WorkingDirectory = installPath;
            process.StartInfo = processInfo;

            // This first run is outside any try, so if Uninstall.bat cannot be started the
            // exception leaves Commit or Uninstall.
            process.Start();
            // Each script must finish before the next starts, because the scripts run in a fixed
            // order.
            process.WaitForExit();

            if (is_install)
            {
                // A failure to start either later script is ignored, so the cleanup script still
                // runs and Commit still succeeds.
                try
                {
                    // The same process object is reused, and each start needs the previous run to
                    // have ended.
                    processInfo.FileName = installPath + "Install-as-exe.bat";
                    processInfo.WorkingDirectory = installPath;
                    process.StartInfo = processInfo;

                    process.Start();
                    process.WaitForExit();
                }
                catch (System.Exception)
                {
                }//End try...catch;

                //Delete all the temporary files in the tmp_files folder.
                try
                {
                    processInfo.FileName = installPath + "removealltempfiles.bat";
                    processInfo.WorkingDirectory = installPath;
                    process.StartInfo = processInfo;

                    process.Start();
                    process.WaitForExit();
                }
                catch (System.Exception)
                {
                }//End try...catch;
            }//End is_install
        }
    }
}
//End Support Functions Section
