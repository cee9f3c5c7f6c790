/*
 * Reads Windows Defender state from the registry and from PowerShell, and turns signs of a
 * disabled Defender or broad exclusions into findings without writing anything. Run calls the
 * checks in a fixed order. First comes the DisableAntiSpyware policy value, then five exclusion
 * keys under the normal and the policy branch of HKLM, and last a Get-MpComputerStatus query. Each
 * check adds its own ScanFinding to the context, so one cause can yield several findings. Every
 * check swallows its exceptions, so an unreadable key or a failing PowerShell simply adds nothing.
 */
using System;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;

namespace QuaviTec.Scanners
{
    /// <summary>
    /// Warnt, wenn Windows Defender (per Registry) deaktiviert ist oder ungewöhnlich viele Ausnahmen hat.
    /// KEINE Methode, die Defender deaktiviert — nur lesen.
    /// </summary>
    public sealed class DefenderScanner : IScanner
    {
        public string Name { get { return "Defender-Status & Ausnahmen"; } }

        public void Run(ScanContext ctx)
        {
            // One progress message covers all checks; the individual checks send none of their
            // own.
            ctx.Report("Defender-Registry prüfen …");
            CheckRegistryFlag(ctx);
            // CheckExclusions treats every value name in the given key as one exclusion and labels
            // each finding with the text passed here.
            CheckExclusions(ctx, @"SOFTWARE\Microsoft\Windows Defender\Exclusions\Paths",      "Pfad-Ausnahme");
            CheckExclusions(ctx, @"SOFTWARE\Microsoft\Windows Defender\Exclusions\Processes", "Prozess-Ausnahme");
            CheckExclusions(ctx, @"SOFTWARE\Microsoft\Windows Defender\Exclusions\Extensions","Erweiterungs-Ausnahme");

            // Policy-Level-Pendant (Clients mit GPO/Intune hinterlegen oft hier)
            CheckExclusions(ctx, @"SOFTWARE\Policies\Microsoft\Windows Defender\Exclusions\Paths",      "Policy-Pfad-Ausnahme");
            CheckExclusions(ctx, @"SOFTWARE\Policies\Microsoft\Windows Defender\Exclusions\Processes", "Policy-Prozess-Ausnahme");

            // The PowerShell check runs regardless of the registry results, so a policy-disabled
            // Defender can be reported both here and by CheckRegistryFlag.
            CheckTamperedViaPowerShell(ctx);
        }

        private void CheckRegistryFlag(ScanContext ctx)
        {
            try
            {
                // OpenSubKey without a writable flag opens the key read-only; a missing policy key
                // returns before any value is read.
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Policies\Microsoft\Windows Defender"))
                {
                    if (key == null) return;
                    var v = key.GetValue("DisableAntiSpyware");
                    // Only a DWORD, which the registry API returns as a boxed int, with value 1
                    // counts; a string "1" or a QWORD value is ignored.
                    if (v is int && (int)v == 1)
                    {
                        var f = new ScanFinding
                        {
                            Kind = FindingKind.DefenderDisabled,
                            Risk = RiskLevel.High,
                            Title = "Defender per Policy deaktiviert",
                            Description = "Registry-Wert DisableAntiSpyware=1 — Defender ist abgeschaltet. Klassisches Scammer-Muster.",
                            Location = @"HKLM\SOFTWARE\Policies\Microsoft\Windows Defender",
                            Evidence = "DisableAntiSpyware=1",
                            RequiresAdmin = true
                        };
                        ctx.Add(f);
                    }
                }
            }
            catch { }
        }

        private void CheckExclusions(ScanContext ctx, string subkey, string label)
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(subkey))
                {
                    if (key == null) return;
                    // Each value name gives one finding, so ten exclusions give ten findings; the
                    // value data itself is never read.
                    foreach (var name in key.GetValueNames())
                    {
                        // The unnamed default value comes back as an empty name and is skipped.
                        if (string.IsNullOrEmpty(name)) continue;

                        // Sehr offene Ausnahmen sind besonders verdächtig → High
                        var risk = LooksDangerousExclusion(name);
                        var f = new ScanFinding
                        {
                            Kind = FindingKind.DefenderExclusion,
                            Risk = risk,
                            Title = label + ": " + name,
                            Description = risk == RiskLevel.High
                                ? "Defender-Ausnahme deckt einen großen/sensiblen Bereich (z. B. C:\\, ganzes Userprofil) — extrem verdächtig."
                                : "Defender-Ausnahme. Wenn nicht bewusst (Entwickler-Tools, AV-Drittanbieter), entfernen.",
                            Location = subkey,
                            Evidence = name,
                            RequiresAdmin = true
                        };
                        // Payload repeats the subkey and the raw value name under fixed keys,
                        // apart from the display texts in Title and Description.
                        f.Payload["subkey"] = subkey;
                        f.Payload["name"]   = name;
                        ctx.Add(f);
                    }
                }
            }
            catch { }
        }

        // C:\, D:\, "*" oder ein kompletter Nutzerordner sind klassische Muster
        private static RiskLevel LooksDangerousExclusion(string name)
        {
            var s = name.ToLowerInvariant().TrimEnd('\\');
            var dangerous = new[] { "c:", "c:\\", "c:\\users", "c:\\windows", "c:\\program files", "c:\\program files (x86)", "%userprofile%" };
            // Example: "C:\Program Files\" becomes "c:\program files", matches the list and
            // returns High, while "C:\Program Files\Tool" matches nothing here and falls through.
            foreach (var d in dangerous) if (s == d.TrimEnd('\\')) return RiskLevel.High;

            // "*" oder nur "*.exe" ohne Pfad sind ebenfalls offen
            if (s.EndsWith(":") || s.EndsWith(":\\")) return RiskLevel.High;
            // Any whole drive is High through the colon test above, e.g. "D:\" trims to "d:".
            // Otherwise only these three bare wildcards are High, and every other exclusion, such
            // as one folder or "*.tmp", is Medium.
            if (s == "*" || s == "*.*" || s == "*.exe") return RiskLevel.High;
            return RiskLevel.Medium;
        }

        // Fallback über PowerShell, falls Registry sich nicht als allein ausreichend zeigt
        private void CheckTamperedViaPowerShell(ScanContext ctx)
        {
            try
            {
                // PowerShell prints the three properties as CSV: a header line followed by one
                // line of quoted values, which is the shape the parsing below expects.
                var psi = new ProcessStartInfo("powershell.exe",
                    "-NoProfile -ExecutionPolicy Bypass -Command \"Get-MpComputerStatus | " +
                    "Select-Object AntivirusEnabled, RealTimeProtectionEnabled, IsTamperProtected | " +
                    "ConvertTo-Csv -NoTypeInformation\"")
                {
                    RedirectStandardOutput = true, RedirectStandardError = true,
                    UseShellExecute = false, CreateNoWindow = true,
                    StandardOutputEncoding = Encoding.UTF8
                };

                using (var proc = Process.Start(psi))
                {
                    // Both pipes are read while waiting, so neither can fill up and stall
                    // PowerShell. A PowerShell that has not exited after 8 seconds is ended.
                    var read = proc.StandardOutput.ReadToEndAsync();
                    proc.StandardError.ReadToEndAsync();
                    // On timeout the process is killed and no finding is added; the stderr text is
                    // never looked at.
                    if (!proc.WaitForExit(8000)) { proc.Kill(); return; }
                    var stdout = read.Result;

                    if (string.IsNullOrWhiteSpace(stdout)) return;
                    // Example: the output "\"AntivirusEnabled\",…\r\n\"True\",\"False\",\"True\""
                    // splits on \n, and lines[1], trimmed of \r and stripped of quotes, gives
                    // True, False, True.
                    var lines = stdout.Split('\n');
                    if (lines.Length < 2) return;
                    var vals = lines[1].Trim().Replace("\"","").Split(',');
                    if (vals.Length < 2) return;

                    // Columns are taken by position in Select-Object order: index 0 is
                    // AntivirusEnabled and index 1 is RealTimeProtectionEnabled. Any text other
                    // than True, such as an empty cell, counts as off.
                    bool av   = string.Equals(vals[0], "True", StringComparison.OrdinalIgnoreCase);
                    bool rtp  = string.Equals(vals[1], "True", StringComparison.OrdinalIgnoreCase);
                    // Either switch being off is enough; with True,False the description reads
                    // AntivirusEnabled=True, RealTimeProtectionEnabled=False.
                    if (!av || !rtp)
                    {
                        var f = new ScanFinding
                        {
                            Kind = FindingKind.DefenderDisabled,
                            Risk = RiskLevel.High,
                            Title = "Defender-Echtzeitschutz aus",
                            Description = "Get-MpComputerStatus meldet AntivirusEnabled=" + av + ", RealTimeProtectionEnabled=" + rtp
                                        + ". PC ist ungeschützt — sollte sofort wieder aktiviert werden.",
                            Location = "Windows Defender",
                            Evidence = stdout.Trim(),
                            RequiresAdmin = true
                        };
                        ctx.Add(f);
                    }
                }
            }
            catch { }
        }
    }
}
