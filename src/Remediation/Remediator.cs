/*
 * Undoes individual scan findings. Apply dispatches a ScanFinding on its Kind to a handler, which
 * reads its parameters from the finding's Payload dictionary and then changes files, registry
 * values, services or tasks, or launches an uninstaller. Each handler reports through Record,
 * which appends an ActionResult to Results and writes a note line via Quarantine, so one instance
 * collects results over many Apply calls. Several handlers check for administrator rights first
 * and record a failure without them. Handlers catch their own exceptions, and Apply catches
 * whatever still escapes, so a failing finding yields a failure entry instead of an exception.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;
using System.Text.RegularExpressions;
using QuaviTec.Scanners;

namespace QuaviTec.Remediation
{
    public sealed class Remediator
    {
        /// <summary>
        /// One outcome per handled finding. Finding links back to the source so the report can show
        /// its title.
        /// </summary>
        public sealed class ActionResult
        {
            public ScanFinding Finding;
            public bool Success;
            public string Message = "";
        }

        /// <summary>
        /// Grows by one entry per Record call and is not cleared by this class.
        /// </summary>
        public List<ActionResult> Results { get; } = new List<ActionResult>();

        /// <summary>
        /// Call once per finding. The finding's Payload must already hold the keys the chosen
        /// handler reads.
        /// </summary>
        public void Apply(ScanFinding f)
        {
            try
            {
                switch (f.Kind)
                {
                    case FindingKind.BrowserPushSubscription: ApplyBrowserPush(f); break;
                    case FindingKind.BrowserExtension:        ApplyBrowserExtension(f); break;
                    case FindingKind.BrowserHijack:           ApplyBrowserHijack(f); break;
                    case FindingKind.AutostartRegistry:       ApplyAutostartRegistry(f); break;
                    case FindingKind.AutostartFolder:         ApplyAutostartFolder(f); break;
                    case FindingKind.SuspiciousService:       ApplyService(f); break;
                    case FindingKind.SuspiciousScheduledTask: ApplyScheduledTask(f); break;
                    case FindingKind.RemoteAccessTool:        ApplyRemoteAccess(f); break;
                    case FindingKind.HostsEntry:              ApplyHosts(f); break;
                    case FindingKind.ProxySetting:            ApplyProxy(f); break;
                    case FindingKind.DnsOverride:             ApplyDns(f); break;
                    case FindingKind.InstalledPup:            ApplyPup(f); break;
                    case FindingKind.SuspiciousExe:           ApplySuspiciousExe(f); break;
                    case FindingKind.DefenderDisabled:        ApplyDefenderEnable(f); break;
                    case FindingKind.DefenderExclusion:       ApplyDefenderExclusion(f); break;
                    // Kinds without a case still produce a failure entry, so no finding passed in
                    // goes unrecorded.
                    default:
                        Record(f, false, I18n.T("r_unknown_kind"));
                        break;
                }
            }
            catch (Exception ex)
            {
                Record(f, false, I18n.T("r_exception", ex.Message));
            }
        }

        /// <summary>
        /// Single exit point for all handlers: the list entry and the note line always carry the
        /// same success flag and message.
        /// </summary>
        private void Record(ScanFinding f, bool ok, string msg)
        {
            Results.Add(new ActionResult { Finding = f, Success = ok, Message = msg });
            // "OK" is padded with spaces to the width of "FAIL " so the note lines stay aligned.
            Quarantine.WriteNote((ok ? "OK   " : "FAIL ") + f.Title + "  →  " + msg);
        }

        // Browser-Push-Origin auf "blockiert" setzen ("setting": 1 → 2).
        // Dabei wird nur der Ziffern-Wert getauscht; die restliche
        // Datei bleibt unverändert.
        private void ApplyBrowserPush(ScanFinding f)
        {
            // A missing key yields null and a failure entry instead of a KeyNotFoundException.
            string prefs = f.Payload.ContainsKey("prefs") ? f.Payload["prefs"] : null;
            string origin = f.Payload.ContainsKey("origin") ? f.Payload["origin"] : null;
            if (string.IsNullOrEmpty(prefs) || string.IsNullOrEmpty(origin))
            {
                Record(f, false, I18n.T("r_missing_origin"));
                return;
            }
            string json;
            try { json = File.ReadAllText(prefs); }
            catch (Exception ex) { Record(f, false, I18n.T("r_prefs_unreadable", ex.Message)); return; }

            // innerhalb des content_settings-Eintrags der Origin: "setting": 1 → 2
            string esc = Regex.Escape(origin);
            Regex rx = new Regex("(\"" + esc + "\"\\s*:\\s*\\{[^{}]*?\"setting\"\\s*:\\s*)1",
                RegexOptions.Singleline);
            Match m = rx.Match(json);
            // No match means the origin is missing or its setting is not 1 (for example, already
            // 2). The file is left untouched in that case.
            if (!m.Success)
            {
                Record(f, false, I18n.T("r_origin_gone"));
                return;
            }
            // Only the first match is rewritten. m.Index + m.Length points just past the replaced
            // 1, so the rest of the text follows unchanged.
            string newJson = json.Substring(0, m.Index) + m.Groups[1].Value + "2" +
                             json.Substring(m.Index + m.Length);
            try
            {
                // UTF8Encoding(false) writes the file without a byte order mark.
                File.WriteAllText(prefs, newJson, new System.Text.UTF8Encoding(false));
                Record(f, true, I18n.T("r_push_blocked"));
            }
            catch (Exception ex)
            {
                Record(f, false, I18n.T("r_write_failed_browser", ex.Message));
            }
        }

        // Chrome-Erweiterung in die Quarantäne verschieben (reversibel)
        private void ApplyBrowserExtension(ScanFinding f)
        {
            string path = f.Payload.ContainsKey("ext_path") ? f.Payload["ext_path"] : null;
            // The directory must still exist. An extension already removed or moved gives a
            // failure entry.
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                Record(f, false, I18n.T("r_ext_path_missing"));
                return;
            }
            try
            {
                // The folder keeps its own name with an "ext_" prefix inside the session folder
                // from Quarantine.EnsureSession. Directory.Move throws if that destination already
                // exists, which becomes a failure entry.
                string dest = System.IO.Path.Combine(Quarantine.EnsureSession(),
                                                     "ext_" + System.IO.Path.GetFileName(path));
                Directory.Move(path, dest);
                Record(f, true, I18n.T("r_quarantined", dest));
            }
            catch (Exception ex)
            {
                Record(f, false, I18n.T("r_move_failed", ex.Message));
            }
        }

        // Startseite/Startseiten in der Prefs-Datei des Browsers zurücksetzen.
        private void ApplyBrowserHijack(ScanFinding f)
        {
            string prefs = f.Payload.ContainsKey("prefs") ? f.Payload["prefs"] : null;
            if (string.IsNullOrEmpty(prefs) || !File.Exists(prefs))
            {
                Record(f, false, I18n.T("r_prefs_missing"));
                return;
            }
            try
            {
                string txt = File.ReadAllText(prefs);
                // The first replacement empties every "startup_urls" array. Because [^\]]* stops
                // at the first closing bracket, it expects a flat list of strings. The second
                // replacement sets a user_pref line for browser.startup.homepage to about:home.
                // One handler thus covers both preference formats; if neither pattern is found,
                // the file is rewritten unchanged and success is still recorded.
                string neu = Regex.Replace(txt, "\"startup_urls\"\\s*:\\s*\\[[^\\]]*\\]",
                                           "\"startup_urls\":[]", RegexOptions.Singleline);
                neu = Regex.Replace(neu, "user_pref\\(\"browser\\.startup\\.homepage\"\\s*,\\s*\"[^\"]*\"\\);",
                                    "user_pref(\"browser.startup.homepage\", \"about:home\");");
                File.WriteAllText(prefs, neu, new System.Text.UTF8Encoding(false));
                Record(f, true, I18n.T("r_hijack_reset"));
            }
            catch (Exception ex)
            {
                Record(f, false, I18n.T("r_write_failed", ex.Message));
            }
        }

        private void ApplyAutostartRegistry(ScanFinding f)
        {
            try
            {
                // The indexer throws KeyNotFoundException on a missing key, and the catch turns
                // that into a registry failure entry.
                string hive = f.Payload["hive"];
                string view = f.Payload["view"];
                string subkey = f.Payload["subkey"];
                string name = f.Payload["value"];
                // Hive and view must be enum member names such as "CurrentUser" and "Registry64",
                // otherwise Enum.Parse throws too.
                RegistryHive h = (RegistryHive)Enum.Parse(typeof(RegistryHive), hive);
                RegistryView v = (RegistryView)Enum.Parse(typeof(RegistryView), view);
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(h, v))
                using (RegistryKey key = baseKey.OpenSubKey(subkey, true))
                {
                    if (key == null) { Record(f, false, I18n.T("r_key_gone")); return; }
                    // With throwOnMissingValue false, a value that is already gone doesn't throw,
                    // so a repeated run still records success.
                    key.DeleteValue(name, false);
                    Record(f, true, I18n.T("r_run_removed"));
                }
            }
            catch (Exception ex) { Record(f, false, I18n.T("r_registry_failed", ex.Message)); }
        }

        /// <summary>
        /// Quarantines a startup folder link and, under a stricter rule, the file it points to.
        /// </summary>
        private void ApplyAutostartFolder(ScanFinding f)
        {
            // Falls back to the finding's Location when the payload holds no link path.
            string link = f.Payload.ContainsKey("link") ? f.Payload["link"] : f.Location;
            string target = f.Payload.ContainsKey("target") ? f.Payload["target"] : null;
            try
            {
                // A link that no longer exists is skipped, and success is still recorded below.
                if (File.Exists(link)) Quarantine.MoveFile(link);
                // auch die Datei dahinter, wenn eindeutig verdächtig
                if (!string.IsNullOrEmpty(target) && File.Exists(target) &&
                    AutostartScanner.ClassifyTarget(target) == RiskLevel.High)
                    Quarantine.MoveFile(target);
                Record(f, true, I18n.T("r_link_quarantined"));
            }
            catch (Exception ex) { Record(f, false, I18n.T("r_move_failed", ex.Message)); }
        }

        private void ApplyService(ScanFinding f)
        {
            // Stopping and disabling a service needs administrator rights, so without them the
            // handler fails before ServiceScanner is called.
            if (!Elevation.IsAdministrator()) { Record(f, false, I18n.T("r_need_admin")); return; }
            string svc = f.Payload.ContainsKey("service") ? f.Payload["service"] : null;
            if (string.IsNullOrEmpty(svc)) { Record(f, false, I18n.T("r_service_missing")); return; }
            string err;
            // On failure, the text from the out parameter becomes part of the recorded message.
            if (ServiceScanner.TryStopAndDisable(svc, out err)) Record(f, true, I18n.T("r_service_done"));
            else Record(f, false, I18n.T("r_action_failed", err));
        }

        private void ApplyScheduledTask(ScanFinding f)
        {
            // Same admin rule as for services. The task path goes unchanged to
            // ScheduledTaskScanner.TryDisableTask.
            if (!Elevation.IsAdministrator()) { Record(f, false, I18n.T("r_need_admin")); return; }
            string task = f.Payload.ContainsKey("task_path") ? f.Payload["task_path"] : null;
            if (string.IsNullOrEmpty(task)) { Record(f, false, I18n.T("r_task_missing")); return; }
            string err;
            if (ScheduledTaskScanner.TryDisableTask(task, out err)) Record(f, true, I18n.T("r_task_done"));
            else Record(f, false, I18n.T("r_action_failed", err));
        }

        // Fernwartungs-Software über den vom Hersteller mitgelieferten
        // Deinstallierer entfernen.
        private void ApplyRemoteAccess(ScanFinding f)
        {
            string name = f.Payload.ContainsKey("uninstall_name") ? f.Payload["uninstall_name"] : null;
            if (string.IsNullOrEmpty(name)) { Record(f, false, I18n.T("r_no_uninstall_entry")); return; }
            // The command is looked up in the uninstall registry by display name at this point.
            // Null or empty means no matching entry, or a matching entry without any uninstall
            // command.
            string cmd = FindUninstallString(name);
            if (string.IsNullOrEmpty(cmd)) { Record(f, false, I18n.T("r_uninstall_not_found")); return; }
            try
            {
                Process.Start(ParseUninstall(cmd));
                // Success means only that the uninstaller was launched. It isn't waited for, so
                // its own result is unknown here.
                Record(f, true, I18n.T("r_uninstaller_started"));
            }
            catch (Exception ex) { Record(f, false, I18n.T("r_uninstaller_failed", ex.Message)); }
        }

        // Hosts-Datei zurücksetzen (Original in der Quarantäne sichern)
        private void ApplyHosts(ScanFinding f)
        {
            if (!Elevation.IsAdministrator()) { Record(f, false, I18n.T("r_need_admin")); return; }
            // Falls back to the finding's Location when the payload holds no path.
            string p = f.Payload.ContainsKey("path") ? f.Payload["path"] : f.Location;
            try
            {
                // The backup is made first and overwrites any hosts.bak already in this session.
                // If the copy throws, the rewrite below is skipped and the file stays as it was.
                string bak = System.IO.Path.Combine(Quarantine.EnsureSession(), "hosts.bak");
                File.Copy(p, bak, true);
                // Every mapping the file held is dropped; only one comment line with the current
                // time remains.
                File.WriteAllText(p, "# Hosts-Datei zurückgesetzt durch QuaviTec am " +
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm") + Environment.NewLine,
                    System.Text.Encoding.ASCII);
                Record(f, true, I18n.T("r_hosts_done"));
            }
            catch (Exception ex) { Record(f, false, I18n.T("r_hosts_failed", ex.Message)); }
        }

        /// <summary>
        /// Turns off the current user's proxy without an admin check, since it only touches that
        /// user's Internet Settings key.
        /// </summary>
        private void ApplyProxy(ScanFinding f)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(
                    @"Software\Microsoft\Windows\CurrentVersion\Internet Settings", true))
                {
                    if (key == null) { Record(f, false, I18n.T("r_inet_missing")); return; }
                    // ProxyEnable 0 switches the proxy off. Deleting ProxyServer without throwing
                    // also works when no server was set.
                    key.SetValue("ProxyEnable", 0, RegistryValueKind.DWord);
                    key.DeleteValue("ProxyServer", false);
                    Record(f, true, I18n.T("r_proxy_done"));
                }
            }
            catch (Exception ex) { Record(f, false, I18n.T("r_registry_failed", ex.Message)); }
        }

        private void ApplyDns(ScanFinding f)
        {
            if (!Elevation.IsAdministrator()) { Record(f, false, I18n.T("r_need_admin")); return; }
            string adapter = f.Payload.ContainsKey("adapter") ? f.Payload["adapter"] : null;
            if (string.IsNullOrEmpty(adapter)) { Record(f, false, I18n.T("r_adapter_missing")); return; }
            Guid adapterGuid;
            // The adapter value is inserted into the PowerShell command text, so only strings that
            // parse as a GUID get that far. Any other value gets the same message as a missing
            // adapter.
            if (!Guid.TryParse(adapter, out adapterGuid)) { Record(f, false, I18n.T("r_adapter_missing")); return; }
            try
            {
                // PowerShell looks up the adapter whose InterfaceGuid equals the value, uses its
                // Name as the interface alias, and resets that adapter's DNS server addresses.
                ProcessStartInfo psi = new ProcessStartInfo("powershell.exe",
                    "-NoProfile -ExecutionPolicy Bypass -Command \"" +
                    "Set-DnsClientServerAddress -InterfaceAlias (Get-NetAdapter | Where-Object {$_.InterfaceGuid -eq '" + adapter + "'} | " +
                    "Select-Object -ExpandProperty Name) -ResetServerAddresses\"");
                psi.UseShellExecute = false; psi.CreateNoWindow = true; psi.RedirectStandardOutput = true; psi.RedirectStandardError = true;
                using (Process p = Process.Start(psi))
                {
                    // Waits at most 15 seconds. If PowerShell is still running, reading ExitCode
                    // throws and the catch records a DNS failure.
                    p.WaitForExit(15000);
                    if (p.ExitCode == 0) Record(f, true, I18n.T("r_dns_done"));
                    else Record(f, false, I18n.T("r_ps_exit", p.ExitCode));
                }
            }
            catch (Exception ex) { Record(f, false, I18n.T("r_dns_failed", ex.Message)); }
        }

        private void ApplyPup(ScanFinding f)
        {
            string quiet = f.Payload.ContainsKey("quiet_uninstall") ? f.Payload["quiet_uninstall"] : null;
            string normal = f.Payload.ContainsKey("uninstall") ? f.Payload["uninstall"] : null;
            string cmd = !string.IsNullOrEmpty(quiet) ? quiet : normal;
            if (string.IsNullOrEmpty(cmd)) { Record(f, false, I18n.T("r_no_uninstall_string")); return; }
            try
            {
                Process.Start(ParseUninstall(cmd));
                // The no-silent text is appended only when the interactive command had to be used.
                Record(f, true, I18n.T("r_uninstaller_started_plain") +
                       (string.IsNullOrEmpty(quiet) ? I18n.T("r_no_silent") : ""));
            }
            catch (Exception ex) { Record(f, false, I18n.T("r_uninstaller_failed", ex.Message)); }
        }

        private void ApplySuspiciousExe(ScanFinding f)
        {
            // Falls back to the finding's Location when the payload holds no path.
            string path = f.Payload.ContainsKey("path") ? f.Payload["path"] : f.Location;
            if (!File.Exists(path)) { Record(f, false, I18n.T("r_file_gone")); return; }
            try
            {
                // The string MoveFile returns goes into the success message.
                string dest = Quarantine.MoveFile(path);
                Record(f, true, I18n.T("r_quarantined", dest));
            }
            catch (Exception ex) { Record(f, false, I18n.T("r_move_failed", ex.Message)); }
        }

        // Defender-Manipulationen rückgängig machen: die erzwungene Deaktivierung
        // aufheben und den Echtzeitschutz wieder einschalten.
        private void ApplyDefenderEnable(ScanFinding f)
        {
            if (!Elevation.IsAdministrator()) { Record(f, false, I18n.T("r_need_admin")); return; }
            try
            {
                // Two commands run in one PowerShell call, separated by ';'. The first removes the
                // DisableAntiSpyware policy value and the second turns real-time monitoring back
                // on. SilentlyContinue lets either one fail without stopping the other.
                ProcessStartInfo psi = new ProcessStartInfo("powershell.exe",
                    "-NoProfile -ExecutionPolicy Bypass -Command \"" +
                    "Remove-ItemProperty -Path 'HKLM:\\SOFTWARE\\Policies\\Microsoft\\Windows Defender' -Name 'DisableAntiSpyware' -ErrorAction SilentlyContinue;" +
                    "Set-MpPreference -DisableRealtimeMonitoring $false -ErrorAction SilentlyContinue;\"");
                psi.UseShellExecute = false; psi.CreateNoWindow = true; psi.RedirectStandardOutput = true; psi.RedirectStandardError = true;
                using (Process p = Process.Start(psi)) { p.WaitForExit(15000);
                    // Success is recorded whatever the exit code, which only appears in the
                    // message. If the process is still running after 15 seconds, ExitCode throws
                    // and a failure is recorded instead.
                    Record(f, true, I18n.T("r_def_reenabled", p.ExitCode)); }
            }
            catch (Exception ex) { Record(f, false, I18n.T("r_def_failed", ex.Message)); }
        }

        private void ApplyDefenderExclusion(ScanFinding f)
        {
            if (!Elevation.IsAdministrator()) { Record(f, false, I18n.T("r_need_admin")); return; }
            string subkey = f.Payload.ContainsKey("subkey") ? f.Payload["subkey"] : null;
            string name = f.Payload.ContainsKey("name") ? f.Payload["name"] : null;
            if (string.IsNullOrEmpty(subkey) || string.IsNullOrEmpty(name)) { Record(f, false, I18n.T("r_entry_missing")); return; }
            try
            {
                // The subkey is opened under HKEY_LOCAL_MACHINE in the process's default registry
                // view, and only the one named value is deleted. A missing value doesn't throw.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subkey, true))
                {
                    if (key == null) { Record(f, false, I18n.T("r_key_missing")); return; }
                    key.DeleteValue(name, false);
                    Record(f, true, I18n.T("r_excl_removed"));
                }
            }
            catch (Exception ex) { Record(f, false, I18n.T("r_registry_failed", ex.Message)); }
        }

        // ---------------- Helfer ----------------

        private static string FindUninstallString(string displayName)
        {
            // Both uninstall roots are searched in both the 64-bit and the 32-bit registry view.
            string[] roots = { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
                               @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall" };
            foreach (RegistryView rv in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, rv))
            {
                foreach (string root in roots)
                using (RegistryKey key = baseKey.OpenSubKey(root))
                {
                    if (key == null) continue;
                    foreach (string sub in key.GetSubKeyNames())
                    using (RegistryKey ent = key.OpenSubKey(sub))
                    {
                        if (ent == null) continue;
                        string dn = ent.GetValue("DisplayName") as string;
                        // The comparison ignores case, and the first entry whose DisplayName
                        // matches ends the search.
                        if (!string.Equals(dn, displayName, StringComparison.OrdinalIgnoreCase)) continue;
                        string q = ent.GetValue("QuietUninstallString") as string;
                        if (!string.IsNullOrEmpty(q)) return q;
                        // Falls back to UninstallString, which can be null. Later entries are not
                        // searched in that case either.
                        return ent.GetValue("UninstallString") as string;
                    }
                }
            }
            // No entry with that display name in any view or root.
            return null;
        }

        private static ProcessStartInfo ParseUninstall(string raw)
        {
            string file, args;
            string trimmed = raw.Trim();
            if (trimmed.StartsWith("\""))
            {
                int end = trimmed.IndexOf('"', 1);
                if (end < 0) { file = trimmed; args = ""; }
                else { file = trimmed.Substring(1, end - 1); args = trimmed.Substring(end + 1).Trim(); }
            }
            else
            {
                // The unquoted form is split where AutostartScanner.UnquotedPathEnd says the path
                // ends. A negative result means the whole string is the file, with no arguments.
                int sp = AutostartScanner.UnquotedPathEnd(trimmed);
                if (sp < 0) { file = trimmed; args = ""; }
                else { file = trimmed.Substring(0, sp); args = trimmed.Substring(sp).Trim(); }
            }
            // The file starts through the shell in a normal visible window, so interactive
            // uninstallers can be operated.
            return new ProcessStartInfo(file, args) { UseShellExecute = true, WindowStyle = ProcessWindowStyle.Normal };
        }
    }
}
