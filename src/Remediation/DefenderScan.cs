/*
 * Starts Windows Defender scans by running one PowerShell cmdlet per request in a hidden process
 * without a profile, then turns the outcome into a Result. RunQuick, RunFull and RunOffline differ
 * only in the cmdlet text they pass to Run. Run waits a bounded time and maps the exit code and
 * output streams to a success flag and a message.
 */
using System;
using System.Diagnostics;

namespace QuaviTec.Remediation
{
    // Microsoft-Defender-Scans (Schnell- und Vollsuche) sowie den
    // Defender-Offline-Scan (Start-MpWDOScan) anstoßen.
    public static class DefenderScan
    {
        /// <summary>
        /// Outcome of one scan request. Message starts as an empty string, so callers never get
        /// null from it.
        /// </summary>
        public sealed class Result
        {
            public bool Success;
            public string Message = "";
        }

        public static Result RunQuick() { return Run("Start-MpScan -ScanType QuickScan"); }
        public static Result RunFull() { return Run("Start-MpScan -ScanType FullScan"); }
        public static Result RunOffline() { return Run("Start-MpWDOScan"); }

        private static Result Run(string cmdlet)
        {
            Result r = new Result();
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo("powershell.exe",
                    "-NoProfile -ExecutionPolicy Bypass -Command \"" + cmdlet + "\"");
                psi.UseShellExecute = false; psi.CreateNoWindow = true;
                psi.RedirectStandardOutput = true; psi.RedirectStandardError = true;
                using (Process p = Process.Start(psi))
                {
                    // Waits at most 20 seconds. A cmdlet still running then is reported as
                    // successful with the queued message, and the process is left running rather
                    // than killed.
                    bool exited = p.WaitForExit(20000);
                    if (!exited) { r.Success = true; r.Message = I18n.T("ds_queued"); return r; }
                    if (p.ExitCode == 0) { r.Success = true; r.Message = I18n.T("ds_accepted"); }
                    else
                    {
                        r.Success = false;
                        string err = p.StandardError.ReadToEnd().Trim();
                        string outp = p.StandardOutput.ReadToEnd().Trim();
                        // For a nonzero exit the message uses trimmed stderr first, then stdout,
                        // then "ExitCode n". For example, exit code 1 with both streams empty
                        // gives "ExitCode 1".
                        r.Message = string.IsNullOrEmpty(err) ? (string.IsNullOrEmpty(outp) ? "ExitCode " + p.ExitCode : outp) : err;
                    }
                }
            }
            catch (Exception ex) { r.Success = false; r.Message = ex.Message; }
            return r;
        }
    }
}
