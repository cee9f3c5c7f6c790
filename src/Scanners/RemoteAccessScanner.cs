/*
 * Detects the remote-access tools listed in Rules.Current.RemoteTools. For each tool it checks
 * whether one of its paths exists on disk, or whether an installed program's display name contains
 * one of its substrings. ReadInstalledNames reads the installed display names once up front, and
 * the list is reused for every tool. A tool found either way becomes one medium-risk finding,
 * which is added unselected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace QuaviTec.Scanners
{
    /// <summary>
    /// Auffinden von Fernzugriffsprogrammen. Werden diese während eines Bankings oder eines
    /// Support-Betrugsversuchs genutzt, öffnet das dem Angreifer den Rechner. Viele betrogene
    /// Personen werden dazu gebracht, ein derartiges Programm zu installieren. Wir zeigen
    /// daher den Fund, lassen die Entscheidung aber der Person am Rechner, denn manche davon
    /// sind auch bei der IT-Profis im Einsatz. Daher keine automatische Quarantäne.
    /// </summary>
    public sealed class RemoteAccessScanner : IScanner
    {
        public string Name { get { return I18n.T("sc_remote"); } }

        public void Run(ScanContext ctx)
        {
            ctx.Report(I18n.T("rep_remote"));

            // The names are read once before the loop, so every tool is matched against the same
            // list without reading the registry again.
            var installedDisplayNames = ReadInstalledNames();

            foreach (var tool in Rules.Current.RemoteTools)
            {
                if (ctx.Cancel.IsCancellationRequested) return;
                bool diskHit = false;
                string diskEvidence = null;

                foreach (var pathTemplate in tool.Paths)
                {
                    // Environment variables in the template are expanded first. The first path
                    // that exists as a file or directory stops the search and becomes the disk
                    // evidence.
                    var resolved = Environment.ExpandEnvironmentVariables(pathTemplate);
                    if (File.Exists(resolved) || Directory.Exists(resolved))
                    {
                        diskHit = true;
                        diskEvidence = resolved;
                        break;
                    }
                }

                bool regHit = false;
                string regEvidence = null;
                foreach (var display in installedDisplayNames)
                {
                    // Display names are lowercased, so the tool substrings match only if they are
                    // lowercase. The first display name with any match wins.
                    var ll = display.ToLowerInvariant();
                    foreach (var sub in tool.UninstallSubstrings)
                    {
                        if (ll.Contains(sub))
                        {
                            regHit = true;
                            regEvidence = display;
                            break;
                        }
                    }
                    if (regHit) break;
                }

                if (!diskHit && !regHit) continue;

                // Location prefers the disk path, then the display name, then the tool name.
                // Evidence joins both parts. A disk-only hit gives "Disk: path", and a
                // registry-only hit gives just the registry part, including its two leading
                // spaces.
                var f = new ScanFinding
                {
                    Kind = FindingKind.RemoteAccessTool,
                    Risk = RiskLevel.Medium,
                    Title = I18n.T("f_remote_title", tool.Name),
                    Description = I18n.T("f_remote_desc"),
                    Location = diskEvidence ?? regEvidence ?? tool.Name,
                    Evidence = (diskHit ? ("Disk: " + diskEvidence) : "")
                                + (regHit ? ("  Registry: " + regEvidence) : "")
                };
                f.Payload["tool"] = tool.Name;
                if (regEvidence != null) f.Payload["uninstall_name"] = regEvidence;
                // The finding starts unselected, so the person at the computer decides what
                // happens to it.
                f.IsSelected = false;
                ctx.Add(f);
            }
        }

        private static List<string> ReadInstalledNames()
        {
            var list = new List<string>();
            var roots = new[]
            {
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
                @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
            };
            // Both machine views are read with both roots, and the user hive with one root, so the
            // same display name can appear several times. Only the first match per tool is used,
            // so the repeats do not change the result.
            ReadFrom(RegistryHive.LocalMachine, RegistryView.Registry64, roots, list);
            ReadFrom(RegistryHive.LocalMachine, RegistryView.Registry32, roots, list);
            ReadFrom(RegistryHive.CurrentUser, RegistryView.Default,
                new[] { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall" }, list);
            return list;
        }

        private static void ReadFrom(RegistryHive hive, RegistryView view, string[] subkeys,
            List<string> sink)
        {
            // A failure anywhere stops reading the remaining subkeys for this hive and view. Names
            // already added stay in the list.
            try
            {
                using (var baseKey = RegistryKey.OpenBaseKey(hive, view))
                {
                    foreach (var sub in subkeys)
                    {
                        using (var key = baseKey.OpenSubKey(sub, false))
                        {
                            if (key == null) continue;
                            foreach (var child in key.GetSubKeyNames())
                            {
                                using (var ck = key.OpenSubKey(child, false))
                                {
                                    if (ck == null) continue;
                                    var display = ck.GetValue("DisplayName") as string;
                                    if (!string.IsNullOrEmpty(display)) sink.Add(display);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }
    }
}
