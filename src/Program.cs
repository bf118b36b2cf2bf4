using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace UAC {
    /// <summary>
    /// Waits for the launcher to exit, then replaces MilaRenUpdater.exe with the downloaded .upd
    /// file and starts it.
    /// </summary>
    class Program {
        static void Main(string[] args) {

            string updateExecutable = ".\\MilaRenUpdater.exe.upd";
            string updaterExecutable = ".\\MilaRenUpdater.exe";

            int launcherPID = -1;

            foreach (string arg in args) {
                // For "/pid 1234", removing the first four characters and trimming leaves "1234".
                // A bad number keeps the id at -1, so there is no wait.
                if (arg.StartsWith("/pid")) {
                    try {
                        MessageBox.Show("'" + arg.Remove(0, 4).Trim() + "'");
                        launcherPID = Convert.ToInt32(arg.Remove(0, 4).Trim());
                    } catch (Exception exception) {
                        MessageBox.Show(exception.Message);
                    }
                }
            }

            // Polls every 100 ms until GetProcessById throws ArgumentException, meaning no process
            // with that id is running.
            if (launcherPID != -1) {
                Process process;
                do {
                    Thread.Sleep(100);
                    try {
                        process = Process.GetProcessById(launcherPID);
                        process.Dispose();
                    } catch (ArgumentException) {
                        // Process has been closed
                        break;
                    }
                } while (process != null);
            }

            // Both files must exist; File.Replace puts the .upd in the updater's place in one step, so a
            // failed move keeps the old updater. Otherwise nothing is replaced or started.
            if (File.Exists(updateExecutable) && File.Exists(updaterExecutable)) {
                try {
                    File.Replace(updateExecutable, updaterExecutable, null);

                    Process p = new Process();
                    p.StartInfo.FileName = updaterExecutable;
                    p.Start();
                } catch (Exception e) {
                    MessageBox.Show(e.Message);
                }
            }
        }
    }
}
