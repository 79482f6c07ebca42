/*
 * Installs a bundled payload. After an optional OK/Cancel prompt, Main extracts the embedded
 * app.zip resource into a fixed folder under the user's temp directory, then runs install.cmd from
 * that folder through cmd.exe and waits for it to finish. Passing /quiet skips every dialog and is
 * also forwarded to the script. Main returns 0 on success, 1 when the prompt is cancelled and 2 on
 * any failure, including a nonzero exit from the script.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Setup for TalviRa 3D Sims, the free 3D simulator bundles
/// (Maintenance Skills Lab, PLC Conveyor Trainer, Meter Academy, Warehouse and Fulfilment).
/// Payload: the simulator files are embedded here as the resource app.zip. On launch it extracts
/// the payload to a temp folder and runs install.cmd once.
/// </summary>
static class Setup
{
    [STAThread]
    static int Main(string[] args)
    {
        Application.EnableVisualStyles();
        // The flag matches only as an exact, case-sensitive argument, so /QUIET or -quiet leave
        // the dialogs on.
        bool quiet = Array.IndexOf(args, "/quiet") >= 0;

        if (!quiet)
        {
            DialogResult go = MessageBox.Show(
                "Install TalviRa 3D Sims for your Windows account?\n\n"
                + "The free 3D simulators (Maintenance Skills Lab, PLC Conveyor Trainer, "
                + "Meter Academy, Warehouse and Fulfilment), loading from this computer. Setup adds "
                + "Start menu and desktop shortcuts; remove it any time from Settings > Apps.",
                "TalviRa 3D Sims Setup", MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
            if (go != DialogResult.OK) 
            {
                return 1;
            }
        }

        string tmp = Path.Combine(Path.GetTempPath(), "TalviRa3DSimsSetup");
        try
        {
            if (Directory.Exists(tmp))
            {
                // Removing an earlier copy keeps files left over from a previous run out of the
                // tree the script sees.
                Directory.Delete(tmp, true);
            }
            Directory.CreateDirectory(tmp);
            // The trailing separator stops a sibling folder such as TalviRa3DSimsSetupX from
            // passing the StartsWith check below.
            string prefix = Path.GetFullPath(tmp).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

            using (Stream zipStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("app.zip"))
            using (ZipArchive archive = new ZipArchive(zipStream, ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.GetFullPath(Path.Combine(tmp, entry.FullName));
                    // Zip Slip guard: never write outside the temp folder.
                    if (!target.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // Entries ending in a slash are directories, so they only create the folder
                    // and empty folders survive extraction.
                    if (entry.FullName.EndsWith("/") || entry.FullName.EndsWith("\\"))
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    // Parent folders are created for each file because an archive need not list
                    // directory entries before the files inside them.
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (Stream inStream = entry.Open())
                    using (FileStream outStream = File.Create(target))
                    {
                        inStream.CopyTo(outStream);
                    }
                }
            }

            string script = Path.Combine(tmp, "TalviRa3DSims", "install.cmd");
            ProcessStartInfo psi = new ProcessStartInfo(
                "cmd.exe", "/c \"\"" + script + "\"" + (quiet ? " /quiet" : "") + "\"");
            psi.UseShellExecute = false;
            psi.CreateNoWindow = true;
            Process p = Process.Start(psi);
            p.WaitForExit();
            if (p.ExitCode != 0)
            {
                // The catch below shows this message, unless quiet, and returns 2.
                throw new Exception("The installer step returned code " + p.ExitCode + ".");
            }
            return 0;
        }
        catch (Exception ex)
        {
            if (!quiet)
            {
                MessageBox.Show("Setup could not finish:\n\n" + ex.Message,
                    "TalviRa 3D Sims Setup", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Extraction, I/O and script failures all end here with code 2, kept apart from 1 for
            // a cancelled prompt.
            return 2;
        }
    }
}
