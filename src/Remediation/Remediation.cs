/*
 * Quarantine creates a session folder on first use, named after the local time to the second under
 * Root, and reuses it while it still exists. MoveFile and WriteNote both call EnsureSession, so
 * they share that folder. RestorePoint.Create runs Checkpoint-Computer in a hidden PowerShell
 * process and reports the outcome as a Result rather than throwing.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace QuaviTec.Remediation
{
    /// <summary>
    /// Quarantine store: suspect files are moved (never deleted) into a
    /// per-session folder, with a session log beside them.
    /// </summary>
    public static class Quarantine
    {
        /// <summary>Quarantine container; one timestamped folder per run.</summary>
        public static string Root =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QuaviTec", "Quarantine");

        public static string CurrentSession { get; private set; }

        public static string EnsureSession()
        {
            // If the session folder was deleted while the program runs, a new stamped folder is
            // created instead of writing to a missing path.
            if (!string.IsNullOrEmpty(CurrentSession) && Directory.Exists(CurrentSession))
                return CurrentSession;
            string stamp = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
            CurrentSession = Path.Combine(Root, stamp);
            Directory.CreateDirectory(CurrentSession);
            return CurrentSession;
        }

        /// <summary>Move a file into the session, readonly-stamped. Returns the quarantined path.</summary>
        public static string MoveFile(string sourcePath)
        {
            EnsureSession();
            string name = Path.GetFileName(sourcePath);
            string dest = Path.Combine(CurrentSession, name);
            int n = 1;
            // A name clash gets a counter before the extension. For example, if a.exe and a_1.exe
            // are already there, the file becomes a_2.exe.
            while (File.Exists(dest))
            {
                string stem = Path.GetFileNameWithoutExtension(name);
                string ext = Path.GetExtension(name);
                dest = Path.Combine(CurrentSession, stem + "_" + n + ext);
                n++;
            }
            // Any exception from File.Move, such as a missing or locked source, reaches the
            // caller. A failure to set the read-only flag is ignored.
            File.Move(sourcePath, dest);
            try { File.SetAttributes(dest, FileAttributes.ReadOnly); } catch { }
            return dest;
        }

        public static void WriteNote(string line)
        {
            // WriteNote never throws; any failure to create the session or append the line is
            // dropped.
            try
            {
                EnsureSession();
                File.AppendAllText(Path.Combine(CurrentSession, "_session.log"),
                    DateTime.Now.ToString("HH:mm:ss") + "  " + line + Environment.NewLine);
            }
            catch { }
        }
    }

    public static class RestorePoint
    {
        public sealed class Result { public bool Success; public string Message = ""; }

        /// <summary>
        /// Creates a system restore point through PowerShell's
        /// Checkpoint-Computer.
        /// </summary>
        public static Result Create(string description)
        {
            var r = new Result();
            try
            {
                // The description is passed in the IPE_RP_DESC environment variable rather than
                // inside the command text, so quotes in it cannot break the quoted -Command
                // string. The script prints OK on success and ERR: with the exception message on
                // failure.
                string ps = "-NoProfile -ExecutionPolicy Bypass -Command \"" +
                    "try { Checkpoint-Computer -Description $env:IPE_RP_DESC" +
                    " -RestorePointType 'MODIFY_SETTINGS' -ErrorAction Stop; Write-Output 'OK' } catch { Write-Output ('ERR: ' + $_.Exception.Message) }\"";
                var psi = new ProcessStartInfo("powershell.exe", ps)
                {
                    RedirectStandardOutput = true, RedirectStandardError = true,
                    UseShellExecute = false, CreateNoWindow = true,
                    StandardOutputEncoding = System.Text.Encoding.UTF8
                };
                psi.EnvironmentVariables["IPE_RP_DESC"] = description ?? "";
                using (Process p = Process.Start(psi))
                {
                    // Both streams are read to the end before WaitForExit is called, so the 60000
                    // ms limit only applies after the output has closed.
                    string outp = p.StandardOutput.ReadToEnd().Trim();
                    string err = p.StandardError.ReadToEnd().Trim();
                    p.WaitForExit(60000);
                    if (outp.StartsWith("OK"))
                    {
                        r.Success = true;
                        r.Message = I18n.T("rp_ok");
                    }
                    else
                    {
                        r.Success = false;
                        // The failure message prefers standard output, where the script's ERR:
                        // text appears, and falls back to standard error.
                        r.Message = !string.IsNullOrEmpty(outp) ? outp : err;
                    }
                }
            }
            catch (Exception ex) { r.Success = false; r.Message = ex.Message; }
            return r;
        }
    }
}
