/*
 * Finds installed programs whose display name contains a configured substring and reports each one
 * as a medium-risk finding. Run first gathers uninstall entries from the 64-bit and 32-bit machine
 * registry views and from the current user. It then tests every entry against
 * Rules.Current.PupSubstrings. ReadFrom only fills the shared list; all matching and finding
 * creation happens in Run.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace QuaviTec.Scanners
{
    /// <summary>
    /// Potenziell unerwünschte Programme sind Crapware, Optimierer ohne Nutzen, Browser-
    /// Werkzeugleisten, Bundle-Programme. Sie sind nicht zwingend bösartig, beschummeln aber
    /// Personen, die Geld am Rechner verlieren könnten. Die Suchbegriffe kommen aus den Regeln.
    /// </summary>
    public sealed class PupScanner : IScanner
    {
        public string Name { get { return I18n.T("sc_pup"); } }

        public void Run(ScanContext ctx)
        {
            ctx.Report(I18n.T("rep_pup"));

            // The element names only document the order. ReadFrom fills unnamed tuples in the same
            // order: display name, publisher, uninstall, quiet uninstall and full key path.
            var entries = new List<(string DisplayName, string Publisher, string Uninst, string QuietUninst, string ParentKey)>();
            ReadFrom(RegistryHive.LocalMachine, RegistryView.Registry64,
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", entries);
            ReadFrom(RegistryHive.LocalMachine, RegistryView.Registry32,
                @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall", entries);
            ReadFrom(RegistryHive.CurrentUser, RegistryView.Default,
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", entries);

            // Entries are not deduplicated, so a program listed in two sources gives two findings.
            foreach (var e in entries)
            {
                if (ctx.Cancel.IsCancellationRequested) return;
                // The name is lowercased but the substrings are used as given, so a substring
                // matches only if it is lowercase itself. The first matching substring is kept and
                // named in the description.
                var name = (e.DisplayName ?? "").ToLowerInvariant();

                string hit = null;
                foreach (var sub in Rules.Current.PupSubstrings)
                    if (!string.IsNullOrEmpty(sub) && name.Contains(sub)) { hit = sub; break; }
                if (hit == null) continue;

                // Evidence prefers the quiet uninstall command and falls back to the normal one.
                // Both commands are also kept in the payload, with empty strings in place of null.
                var f = new ScanFinding
                {
                    Kind = FindingKind.InstalledPup,
                    Risk = RiskLevel.Medium,
                    Title = "PUP: " + e.DisplayName,
                    Description = I18n.T("f_pup_desc", hit, e.Publisher ?? I18n.T("unknown")),
                    Location = e.ParentKey,
                    Evidence = string.IsNullOrEmpty(e.QuietUninst) ? e.Uninst : e.QuietUninst
                };
                f.Payload["display_name"] = e.DisplayName ?? "";
                f.Payload["uninstall"] = e.Uninst ?? "";
                f.Payload["quiet_uninstall"] = e.QuietUninst ?? "";
                ctx.Add(f);
            }
        }

        private static void ReadFrom(RegistryHive hive, RegistryView view, string subkey,
            List<(string, string, string, string, string)> sink)
        {
            // Any exception ends reading this source, and the entries already added stay in the
            // list.
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
                using (var key = baseKey.OpenSubKey(subkey, false))
                {
                    if (key == null) return;
                    foreach (var child in key.GetSubKeyNames())
                    {
                        using (var ck = key.OpenSubKey(child, false))
                        {
                            if (ck == null) continue;
                            var display = ck.GetValue("DisplayName") as string;
                            // Entries without a display name, or with neither uninstall command,
                            // are skipped. Every collected entry therefore has a name and at least
                            // one way to uninstall it.
                            if (string.IsNullOrEmpty(display)) continue;
                            var uninst = ck.GetValue("UninstallString") as string;
                            var quiet = ck.GetValue("QuietUninstallString") as string;
                            if (string.IsNullOrEmpty(uninst) && string.IsNullOrEmpty(quiet)) continue;
                            var publisher = ck.GetValue("Publisher") as string;
                            // The location joins the hive enum name, such as LocalMachine, with
                            // the subkey and the child key name.
                            sink.Add((display, publisher, uninst, quiet,
                                hive.ToString() + "\\" + subkey + "\\" + child));
                        }
                    }
                }
            }
            catch { }
        }
    }
}
