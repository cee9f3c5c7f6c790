/*
 * Holds four scanners that inspect scheduled tasks, installed remote-access tools, network
 * redirection settings and installed unwanted programs. Each reports matches through ctx.Add and
 * progress through ctx.Report. ScheduledTaskScanner reads the XML task dump from schtasks.exe and
 * flags commands in user-writable places; its static TryDisableTask disables a task by path.
 * RemoteAccessScanner and PupScanner both read DisplayName entries from the Uninstall registry
 * keys and match them against lists in Rules.Current. HostsProxyDnsScanner checks the hosts file,
 * the user's proxy and each active adapter's DNS servers. Most steps swallow their exceptions, so
 * an unreadable source adds no findings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using Microsoft.Win32;

namespace QuaviTec.Scanners
{
    // =====================================================================
    //  Geplante Tasks
    // =====================================================================
    public sealed class ScheduledTaskScanner : IScanner
    {
        public string Name { get { return "Geplante Tasks"; } }

        public void Run(ScanContext ctx)
        {
            ctx.Report("Geplante Tasks abfragen …");

            string xml;
            try
            {
                // All tasks are requested as one XML document and decoded with Encoding.Unicode;
                // if starting or reading fails, the error text is reported and the scanner ends
                // with no findings.
                var psi = new ProcessStartInfo("schtasks.exe", "/query /xml ONE")
                {
                    RedirectStandardOutput = true, RedirectStandardError = true,
                    UseShellExecute = false, CreateNoWindow = true,
                    StandardOutputEncoding = Encoding.Unicode
                };
                using (var p = Process.Start(psi))
                {
                    // Stdout is read to its end before waiting, so the process can finish writing
                    // before WaitForExit is called.
                    xml = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                }
            }
            catch (Exception ex) { ctx.Report("schtasks fehlgeschlagen: " + ex.Message); return; }

            // Mit Regex die Tasks als <Task>-Blöcke zerlegen, weil XmlReader mit
            // dem Schema-Dump sehr fehleranfällig ist.
            var matches = System.Text.RegularExpressions.Regex.Matches(
                xml, @"<Task[\s>].*?</Task>",
                System.Text.RegularExpressions.RegexOptions.Singleline);
            // The [\s>] after Task means only an element named exactly Task starts a match, not
            // one such as <Tasks>. The lazy .*? closes each block at the first </Task>, and
            // Singleline lets it span lines.
            foreach (System.Text.RegularExpressions.Match m in matches)
            {
                if (ctx.Cancel.IsCancellationRequested) return;
                var body = m.Value;
                // A task without a URI element is still checked, under the placeholder text.
                var uri = ExtractTag(body, "URI") ?? "(unbekannt)";

                foreach (System.Text.RegularExpressions.Match ex in
                        System.Text.RegularExpressions.Regex.Matches(body,
                            @"<Exec>(.*?)</Exec>", System.Text.RegularExpressions.RegexOptions.Singleline))
                {
                    // Each Exec action is judged on its own, so a task with two risky actions
                    // yields two findings.
                    var execBlock = ex.Groups[1].Value;
                    var cmd  = ExtractTag(execBlock, "Command");
                    var args = ExtractTag(execBlock, "Arguments");
                    if (string.IsNullOrEmpty(cmd)) continue;

                    // Expansion runs before the whitelist and the path rating, so a command
                    // written with %APPDATA% is judged by its real folder.
                    var resolved = ResolveEnvVars(cmd);
                    if (ElneliaWhitelist.IsWhitelisted(resolved)) continue;

                    // Nur verdächtig melden, wenn der Pfad auch wirklich User-schreibbar ist.
                    var risk = AutostartScanner.ClassifyPath(resolved);
                    // AutostartScanner.ClassifyPath makes the rating; anything below High by enum
                    // order is dropped, so every reported task carries High.
                    if (risk < RiskLevel.High) continue;

                    // Evidence keeps the unexpanded command plus its arguments; when Arguments is
                    // missing, only a trailing space follows the command.
                    var f = new ScanFinding
                    {
                        Kind = FindingKind.SuspiciousScheduledTask,
                        Risk = RiskLevel.High,
                        Title = "Task: " + uri,
                        Description = "Geplanter Task führt EXE aus User-Schreib-Bereich aus: " + resolved,
                        Location = uri,
                        Evidence = cmd + " " + args,
                        RequiresAdmin = true
                    };
                    // task_path stores the task URI, the same form TryDisableTask takes as
                    // taskPath.
                    f.Payload["task_path"] = uri;
                    f.Payload["command"]   = resolved;
                    ctx.Add(f);
                }
            }
        }

        private static string ExtractTag(string xml, string tag)
        {
            // Only the first occurrence of the tag is returned, with entities decoded and
            // whitespace trimmed; a missing tag gives null. The tag name goes into the pattern
            // unescaped, so callers pass plain names.
            var mm = System.Text.RegularExpressions.Regex.Match(xml,
                "<" + tag + ">(.*?)</" + tag + ">",
                System.Text.RegularExpressions.RegexOptions.Singleline);
            // &amp; is decoded first, so "&amp;lt;" becomes "&lt;" and then "<".
            return mm.Success ? mm.Groups[1].Value.Replace("&amp;","&").Replace("&lt;","<").Replace("&gt;",">").Replace("&quot;","\"").Replace("&apos;","'").Trim() : null;
        }
        private static string ResolveEnvVars(string s)
        {
            // ExpandEnvironmentVariables leaves undefined %NAME% parts as written; on an exception
            // the input is returned unchanged.
            try { return Environment.ExpandEnvironmentVariables(s); }
            catch { return s; }
        }

        public static bool TryDisableTask(string taskPath, out string error)
        {
            error = null;
            try
            {
                // Double quotes are removed so the path stays inside the single quoted /TN
                // argument, and null becomes an empty name.
                var psi = new ProcessStartInfo("schtasks.exe",
                    "/Change /TN \"" + (taskPath ?? "").Replace("\"", "") + "\" /Disable")
                { UseShellExecute = false, CreateNoWindow = true,
                  RedirectStandardOutput = true, RedirectStandardError = true };
                using (var p = Process.Start(psi))
                {
                    // Waits at most ten seconds; if schtasks is still running then, reading
                    // ExitCode throws and the catch returns that message as the error.
                    p.WaitForExit(10000);
                    // A non-zero exit code gives false with schtasks' error output, and exit code
                    // 0 gives true with error left null.
                    if (p.ExitCode != 0) { error = p.StandardError.ReadToEnd(); return false; }
                    return true;
                }
            }
            catch (Exception ex) { error = ex.Message; return false; }
        }
    }

    // =====================================================================
    //  Fernwartungs-Tools (TeamViewer, AnyDesk, …)
    // =====================================================================
    public sealed class RemoteAccessScanner : IScanner
    {
        public string Name { get { return "Fernwartungs-Tools"; } }

        public void Run(ScanContext ctx)
        {
            ctx.Report("Fernwartungs-Tools …");

            // Disk-Check + Regex-Treffer aus der Uninstall-Key-Liste
            var installedNames = ReadInstalledNames();
            // Display names are read once before the loop and reused for every rule; each rule
            // yields at most one finding.
            foreach (var rt in Rules.Current.RemoteTools)
            {
                if (ctx.Cancel.IsCancellationRequested) return;

                bool onDisk = false;
                string diskPath = null;
                // The first listed path that exists as a file or folder after variable expansion
                // wins and ends the search.
                foreach (var p in rt.Paths)
                {
                    var ex = Environment.ExpandEnvironmentVariables(p);
                    if (File.Exists(ex) || Directory.Exists(ex))
                    {
                        onDisk = true; diskPath = ex; break;
                    }
                }
                bool inReg = false;
                string regHit = null;
                foreach (var n in installedNames)
                {
                    // Names are lower-cased but rule substrings are not, so a substring containing
                    // capitals can never match.
                    var lower = n.ToLowerInvariant();
                    foreach (var sub in rt.UninstallSubstrings)
                    {
                        if (lower.Contains(sub)) { inReg = true; regHit = n; break; }
                    }
                    if (inReg) break;
                }

                // A tool is reported if either source found it; Evidence then names one or both,
                // e.g. "Disk: <path>  Registry: <display name>".
                if (!(onDisk || inReg)) continue;

                // Location prefers the disk path, then the matched display name, then the rule
                // name.
                var f = new ScanFinding
                {
                    Kind = FindingKind.RemoteAccessTool,
                    Risk = RiskLevel.Medium,
                    Title = rt.Name + " ist installiert",
                    Description = "Fernwartungs-Tool gefunden. Wenn der Kunde dies nicht selbst installiert hat: " +
                                  "starker Hinweis auf Tech-Support-Scam — vor dem Entfernen bitte beim Kunden nachfragen.",
                    Location = diskPath ?? regHit ?? rt.Name,
                    Evidence = (onDisk ? "Disk: " + diskPath : "") + (inReg ? "  Registry: " + regHit : "")
                };
                f.Payload["tool"] = rt.Name;
                if (regHit != null) f.Payload["uninstall_name"] = regHit;
                f.IsSelected = false;   // bewusste Default-Auswahl: NICHT entfernen
                ctx.Add(f);
            }
        }

        private static List<string> ReadInstalledNames()
        {
            var list = new List<string>();
            var subkeys = new[] {
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
                @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
            };
            // HKLM is read through both the 64-bit and the 32-bit view, each with both Uninstall
            // paths, and then HKCU. A program can appear several times, which has no effect
            // because matching stops at the first hit.
            ReadFrom(RegistryHive.LocalMachine, RegistryView.Registry64, subkeys, list);
            ReadFrom(RegistryHive.LocalMachine, RegistryView.Registry32, subkeys, list);
            ReadFrom(RegistryHive.CurrentUser, RegistryView.Default, new[] {
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall" }, list);
            return list;
        }
        private static void ReadFrom(RegistryHive hive, RegistryView view, string[] subkeys, List<string> sink)
        {
            try
            {
                // One exception ends reading for this hive and view, but names already added to
                // the sink are kept.
                using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
                foreach (var sk in subkeys)
                using (var key = baseKey.OpenSubKey(sk))
                {
                    if (key == null) continue;
                    foreach (var name in key.GetSubKeyNames())
                    using (var sub = key.OpenSubKey(name))
                    {
                        if (sub == null) continue;
                        var dn = sub.GetValue("DisplayName") as string;
                        // Entries whose DisplayName is missing, empty or not a string are skipped.
                        if (!string.IsNullOrEmpty(dn)) sink.Add(dn);
                    }
                }
            }
            catch { }
        }
    }

    // =====================================================================
    //  Hosts-Datei / System-Proxy / DNS-Server
    // =====================================================================
    public sealed class HostsProxyDnsScanner : IScanner
    {
        public string Name { get { return "Hosts / Proxy / DNS"; } }

        // Bekannte DNS-Anbieter, deren Adressen wir NICHT als verdächtig werten.
        private static readonly HashSet<string> TrustedDns = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "1.1.1.1", "1.0.0.1", "8.8.8.8", "8.8.4.4", "9.9.9.9", "149.112.112.112",
            "208.67.222.222", "208.67.220.220", "94.140.14.14", "94.140.15.15",
            "76.76.2.0", "76.76.10.0"
        };

        public void Run(ScanContext ctx)
        {
            ScanHosts(ctx);
            ScanProxy(ctx);
            ScanDns(ctx);
        }

        private void ScanHosts(ScanContext ctx)
        {
            ctx.Report("Hosts-Datei prüfen …");
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System),
                                       @"drivers\etc\hosts");
            // If the hosts file is missing or cannot be read, no finding is made.
            if (!File.Exists(path)) return;
            string[] lines;
            try { lines = File.ReadAllLines(path); } catch { return; }

            var active = new List<string>();
            foreach (var raw in lines)
            {
                if (ctx.Cancel.IsCancellationRequested) return;
                var t = raw.Trim();
                // Every non-empty line that does not start with # counts as active, including a
                // line that ends in a comment.
                if (t.Length == 0 || t.StartsWith("#")) continue;
                active.Add(t);
            }
            // All active lines go into a single finding, joined by newlines as Evidence, not one
            // finding per line.
            if (active.Count == 0) return;

            var f = new ScanFinding
            {
                Kind = FindingKind.HostsEntry,
                Risk = RiskLevel.High,
                Title = "Hosts-Datei mit aktiven Einträgen (" + active.Count + ")",
                Description = "Manipulationen können Banking-Seiten/Updates umleiten. Standard-Windows-Hosts hat KEINE aktiven Einträge.",
                Location = path,
                Evidence = string.Join("\n", active.ToArray()),
                RequiresAdmin = true
            };
            f.Payload["path"] = path;
            ctx.Add(f);
        }

        private void ScanProxy(ScanContext ctx)
        {
            ctx.Report("System-Proxy prüfen …");
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings"))
                {
                    if (key == null) return;
                    var enable = key.GetValue("ProxyEnable");
                    var server = key.GetValue("ProxyServer") as string;
                    // Both conditions must hold: ProxyEnable must be DWORD 1 and ProxyServer a
                    // non-empty string, so a server with the switch off is ignored. Only the
                    // current user's setting is read.
                    if (enable is int && (int)enable == 1 && !string.IsNullOrEmpty(server))
                    {
                        var f = new ScanFinding
                        {
                            Kind = FindingKind.ProxySetting,
                            Risk = RiskLevel.Medium,
                            Title = "System-Proxy aktiv: " + server,
                            Description = "Ein Proxy ist gesetzt. Wird das nicht bewusst genutzt (Firma/VPN), ist das ein typisches Adware-Muster.",
                            Location = @"HKCU\Software\Microsoft\Windows\CurrentVersion\Internet Settings",
                            Evidence = "ProxyServer=" + server
                        };
                        f.Payload["server"] = server;
                        ctx.Add(f);
                    }
                }
            }
            catch { }
        }

        private void ScanDns(ScanContext ctx)
        {
            ctx.Report("DNS-Server prüfen …");
            try
            {
                foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ctx.Cancel.IsCancellationRequested) return;
                    // Only adapters that are up are examined; loopback and tunnel adapters are
                    // skipped.
                    if (ni.OperationalStatus != OperationalStatus.Up) continue;
                    if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                    if (ni.NetworkInterfaceType == NetworkInterfaceType.Tunnel) continue;

                    var props = ni.GetIPProperties();
                    foreach (IPAddress ip in props.DnsAddresses)
                    {
                        var s = ip.ToString();
                        if (string.IsNullOrEmpty(s)) continue;
                        // Link-lokale/private Adressen und bekannte Provider überspringen
                        if (s.StartsWith("fe80") || ip.IsIPv6UniqueLocal || ip.IsIPv6SiteLocal || s.StartsWith("192.168.") || s.StartsWith("10.")
                            || (s.StartsWith("172.") && ip.GetAddressBytes()[1] is >= 16 and <= 31)) continue;
                        if (TrustedDns.Contains(s)) continue;

                        // Each remaining address on each adapter becomes its own finding, so one
                        // server set on two adapters gives two.
                        var f = new ScanFinding
                        {
                            Kind = FindingKind.DnsOverride,
                            Risk = RiskLevel.Medium,
                            Title = "DNS auf Adapter '" + ni.Name + "': " + s,
                            Description = "Unbekannter externer DNS-Server. Bei Banking-Trojanern eine klassische Pharming-Stelle. Prüfen, ob bewusst gesetzt.",
                            Location = ni.Name,
                            Evidence = s,
                            RequiresAdmin = true
                        };
                        // The adapter is stored by its Id, while Title and Location show its Name.
                        f.Payload["adapter"] = ni.Id;
                        f.Payload["dns"]     = s;
                        ctx.Add(f);
                    }
                }
            }
            catch { }
        }
    }

    // =====================================================================
    //  Bekannte PUPs / Bloatware aus Uninstall-Liste (erweiterbar via PupList)
    // =====================================================================
    public sealed class PupScanner : IScanner
    {
        public string Name { get { return "Bekannte PUPs / Bloatware"; } }

        public void Run(ScanContext ctx)
        {
            ctx.Report("Installierte Programme prüfen …");
            // Each tuple holds the display name, publisher, uninstall string, quiet uninstall
            // string and the registry path of the entry.
            var entries = new List<(string name, string publisher, string uninstall, string quiet, string path)>();

            // The three sources all feed one list, so a program registered in two of them and
            // matching a substring is reported twice.
            ReadFrom(RegistryHive.LocalMachine, RegistryView.Registry64, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", entries);
            ReadFrom(RegistryHive.LocalMachine, RegistryView.Registry32, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall", entries);
            ReadFrom(RegistryHive.CurrentUser,  RegistryView.Default,    @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", entries);

            foreach (var e in entries)
            {
                if (ctx.Cancel.IsCancellationRequested) return;
                var nameLower = (e.name ?? "").ToLowerInvariant();
                string hit = null;
                // The first substring found in the lower-cased name wins. Empty substrings are
                // skipped because every name contains the empty string, and substrings with
                // capitals cannot match.
                foreach (var sub in Rules.Current.PupSubstrings)
                {
                    if (!string.IsNullOrEmpty(sub) && nameLower.Contains(sub)) { hit = sub; break; }
                }
                if (hit == null) continue;

                // Evidence shows the quiet uninstall string when present, otherwise the normal
                // one; the payload keeps both, with null stored as empty text.
                var f = new ScanFinding
                {
                    Kind = FindingKind.InstalledPup,
                    Risk = RiskLevel.Medium,
                    Title = "PUP: " + e.name,
                    Description = "Programm aus PUP-/Bloat-Liste (Match: \"" + hit + "\"). Hersteller: " + (e.publisher ?? "unbekannt") + ".",
                    Location = e.path,
                    Evidence = string.IsNullOrEmpty(e.quiet) ? e.uninstall : e.quiet
                };
                f.Payload["display_name"] = e.name ?? "";
                f.Payload["uninstall"]    = e.uninstall ?? "";
                f.Payload["quiet_uninstall"] = e.quiet ?? "";
                ctx.Add(f);
            }
        }

        /// <summary>
        /// The sink's tuple elements are unnamed here; tuple names exist only at compile time, so
        /// the caller's named list fits this parameter.
        /// </summary>
        private static void ReadFrom(RegistryHive hive, RegistryView view, string subkey,
                                     List<(string, string, string, string, string)> sink)
        {
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
                using (var key = baseKey.OpenSubKey(subkey))
                {
                    if (key == null) return;
                    foreach (var name in key.GetSubKeyNames())
                    using (var sub = key.OpenSubKey(name))
                    {
                        if (sub == null) continue;
                        var dn = sub.GetValue("DisplayName") as string;
                        if (string.IsNullOrEmpty(dn)) continue;

                        var un = sub.GetValue("UninstallString") as string;
                        var qu = sub.GetValue("QuietUninstallString") as string;
                        // Entries with neither uninstall string are left out before any matching.
                        if (string.IsNullOrEmpty(un) && string.IsNullOrEmpty(qu)) continue;

                        var pub = sub.GetValue("Publisher") as string;
                        // The path is built from the hive's enum name, e.g.
                        // LocalMachine\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\<key
                        // name>, and becomes the finding's Location.
                        sink.Add((dn, pub, un, qu, hive + @"\" + subkey + @"\" + name));
                    }
                }
            }
            catch { }
        }
    }
}
