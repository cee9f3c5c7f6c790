/*
 * Reads all scheduled tasks by running schtasks with XML output and picks that output apart with
 * regular expressions rather than an XML parser. Each Task block yields its URI and every Exec
 * action in it. An action is reported only if its expanded command is not whitelisted and
 * AutostartScanner.ClassifyTarget rates it High. TryDisableTask is a separate public entry point
 * that uses schtasks to turn off one task by its path.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;

namespace QuaviTec.Scanners
{
    /// <summary>
    /// Geplante Tasks werden in Windows in XML abgelegt. Wir nutzen schtasks /query /xml,
    /// das strukturierbare Ausgabeformat, gefolgt von einer regulären Suche nach den Tags
    /// URI und Actions/Exec. So vermeiden wir COM-Interoperation.
    /// </summary>
    public sealed class ScheduledTaskScanner : IScanner
    {
        public string Name { get { return I18n.T("sc_tasks"); } }

        public void Run(ScanContext ctx)
        {
            ctx.Report(I18n.T("rep_tasks"));

            string raw;
            try
            {
                // The output is decoded as UTF-16 (Encoding.Unicode), and the regexes below search
                // the decoded text.
                var psi = new ProcessStartInfo("schtasks.exe", "/query /xml ONE")
                {
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    StandardOutputEncoding = System.Text.Encoding.Unicode
                };
                using (var p = Process.Start(psi))
                {
                    // Standard output is read to the end before waiting for exit, so a large XML
                    // dump cannot stall the process on a full pipe.
                    raw = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                // If schtasks cannot be run, the failure is reported and the scan ends with no
                // findings.
                ctx.Report(I18n.T("rep_tasks_fail", ex.Message));
                return;
            }

            // Requiring whitespace or > after <Task means a match starts only at a Task element,
            // not at a longer tag such as <TaskName>. The lazy body stops at the first closing
            // </Task>.
            var taskBlockRe = new Regex(@"<Task[\s>][\s\S]*?</Task>", RegexOptions.Singleline);
            var matches = taskBlockRe.Matches(raw);
            foreach (Match m in matches)
            {
                if (ctx.Cancel.IsCancellationRequested) return;
                var block = m.Value;
                var uri = ExtractTag(block, "URI") ?? "(unbekannt)";

                // A task may have several actions, and each Exec element is checked and reported
                // separately.
                var execRe = new Regex(@"<Exec>([\s\S]*?)</Exec>",
                    RegexOptions.Singleline);
                foreach (Match em in execRe.Matches(block))
                {
                    var execBlock = em.Groups[1].Value;
                    var command = ExtractTag(execBlock, "Command") ?? "";
                    var args = ExtractTag(execBlock, "Arguments") ?? "";
                    // An Exec without a Command is skipped, while missing Arguments just become
                    // empty.
                    if (string.IsNullOrEmpty(command)) continue;

                    var resolved = ResolveEnvVars(command);
                    if (ElneliaWhitelist.IsWhitelisted(resolved)) continue;
                    // Only targets rated High are reported. This test depends on RiskLevel
                    // ordering High above every level that is skipped.
                    if (AutostartScanner.ClassifyTarget(resolved) < RiskLevel.High) continue;

                    var f = new ScanFinding
                    {
                        Kind = FindingKind.SuspiciousScheduledTask,
                        Risk = RiskLevel.High,
                        Title = "Task: " + uri,
                        Description = I18n.T("f_task_desc", resolved),
                        Location = uri,
                        Evidence = command + " " + args,
                        RequiresAdmin = true
                    };
                    // The payload holds the expanded command, while the evidence keeps the raw
                    // command and arguments.
                    f.Payload["task_path"] = uri;
                    f.Payload["command"] = resolved;
                    ctx.Add(f);
                }
            }
        }

        /// <summary>
        /// Returns the trimmed text of the first element with this tag, or null if there is none.
        /// Only the five named XML entities are turned back into characters, so &amp;quot;C:\a
        /// b\x.exe&amp;quot; becomes "C:\a b\x.exe". The tag is inserted into the pattern
        /// unescaped, so it needs to be a plain element name.
        /// </summary>
        private static string ExtractTag(string xml, string tag)
        {
            var re = new Regex(@"<" + tag + @">([\s\S]*?)</" + tag + ">",
                RegexOptions.Singleline);
            var m = re.Match(xml);
            return m.Success ? m.Groups[1].Value.Replace("&amp;", "&")
                .Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Trim() : null;
        }

        private static string ResolveEnvVars(string s)
        {
            // If expansion throws, the text is returned unchanged.
            try { return Environment.ExpandEnvironmentVariables(s); } catch { return s; }
        }

        public static bool TryDisableTask(string taskPath, out string error)
        {
            error = null;
            try
            {
                // The path is wrapped in quotes on the command line, so a path that contains a
                // quote is refused.
                if (taskPath != null && taskPath.IndexOf('\"') >= 0)
                {
                    error = "Ungültiger Taskpfad.";
                    return false;
                }
                var psi = new ProcessStartInfo("schtasks.exe",
                    "/Change /TN \"" + taskPath + "\" /Disable")
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                    RedirectStandardOutput = true
                };
                using (var p = Process.Start(psi))
                {
                    // Waits at most ten seconds. If schtasks has not exited by then, reading
                    // ExitCode throws, and the catch turns that into the error text.
                    p.WaitForExit(10000);
                    // A nonzero exit code counts as failure, and standard error becomes the
                    // message.
                    if (p.ExitCode != 0) { error = p.StandardError.ReadToEnd(); return false; }
                }
                return true;
            }
            catch (Exception ex) { error = ex.Message; return false; }
        }
    }
}
