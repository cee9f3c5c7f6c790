/*
 * Creates a Windows system restore point by running Checkpoint-Computer in a hidden PowerShell
 * process and returns the outcome as a Result instead of throwing. The script catches its own
 * errors and prints either OK or an ERR line. Success is therefore decided from standard output,
 * while a failure to start the process falls to the outer catch.
 */
using System;
using System.Diagnostics;
using System.Text;

namespace QuaviTec.Remediation
{
    /// <summary>
    /// Wrapper around Checkpoint-Computer so we can offer the user a one-click system restore point
    /// before risky configuration changes.
    /// Errors are non-fatal — the user might not have System Protection enabled at all.
    /// </summary>
    public static class RestorePoint
    {
        public sealed class Result
        {
            public bool   Success;
            public string Message = "";
        }

        public static Result Create(string description)
        {
            var result = new Result();
            try
            {
                // Use Checkpoint-Computer via PowerShell so we can capture the actual error text.
                // -RestorePointType MODIFY_SETTINGS is the right enum for "before risky config change".
                var safeDescription = description
                    .Replace("'", "''")
                    .Replace("\u2018", "\u2018\u2018")
                    .Replace("\u2019", "\u2019\u2019")
                    .Replace("\u201A", "\u201A\u201A")
                    .Replace("\u201B", "\u201B\u201B");
                // The description sits inside a single-quoted PowerShell literal, and PowerShell
                // also treats those typographic quote characters as single quotes. Doubling each
                // of them keeps the text from ending the literal early, e.g. O'Neil becomes
                // O''Neil.
                var script =
                    "try { Checkpoint-Computer -Description '" + safeDescription +
                    "' -RestorePointType 'MODIFY_SETTINGS' -ErrorAction Stop; Write-Output 'OK' } " +
                    "catch { Write-Output ('ERR: ' + $_.Exception.Message) }";
                // EncodedCommand expects Base64 of UTF-16LE text, which is what Encoding.Unicode
                // produces, so the script needs no command-line quoting.
                var psArgs =
                    "-NoProfile -ExecutionPolicy Bypass -EncodedCommand " +
                    Convert.ToBase64String(Encoding.Unicode.GetBytes(script));

                var psi = new ProcessStartInfo("powershell.exe", psArgs)
                {
                    RedirectStandardOutput = true,
                    RedirectStandardError  = true,
                    UseShellExecute        = false,
                    CreateNoWindow         = true,
                    StandardOutputEncoding = Encoding.UTF8
                };
                using (var p = Process.Start(psi))
                {
                    var stdout = p.StandardOutput.ReadToEnd().Trim();
                    var stderr = p.StandardError.ReadToEnd().Trim();
                    // Both streams have already been read to the end, so the output is complete
                    // here; the 60-second cap only bounds the wait for the process to exit.
                    p.WaitForExit(60_000);
                    if (stdout.StartsWith("OK"))
                    {
                        result.Success = true;
                        result.Message = "Wiederherstellungspunkt angelegt.";
                    }
                    else
                    {
                        result.Success = false;
                        // On failure the script's ERR line is preferred, and stderr is used only
                        // when nothing was written to stdout.
                        result.Message = !string.IsNullOrEmpty(stdout) ? stdout : stderr;
                    }
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }
            return result;
        }
    }
}
