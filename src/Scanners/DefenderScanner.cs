/*
 * Looks for signs that Microsoft Defender has been switched off or weakened, and adds each sign to
 * the scan context as a finding. Run reports progress and then checks the DisableAntiSpyware
 * policy value. It then reads five exclusion keys under HKLM and finally asks PowerShell for the
 * live protection state. The checks share nothing but the context. Each one catches its own errors
 * and adds no finding when a key is missing or unreadable or the process fails, so one failing
 * check never stops the next.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace QuaviTec.Scanners
{
    /// <summary>
    /// Prüft drei Dinge: eine Richtlinie, die Microsoft Defender abschaltet, Pfad-, Prozess-
    /// und Erweiterungsausnahmen (zu breite Ausnahmen gelten als hohes Risiko) sowie den
    /// Zustand von Virenschutz und Echtzeitschutz über PowerShell.
    /// </summary>
    public sealed class DefenderScanner : IScanner
    {
        public string Name { get { return I18n.T("sc_defender"); } }

        public void Run(ScanContext ctx)
        {
            ctx.Report(I18n.T("rep_defender"));
            CheckRegistryFlag(ctx);
            // Each exclusion key holds one registry value per excluded item, and the item itself
            // is the value name. The label only becomes the prefix of the finding title.
            CheckExclusions(ctx, @"SOFTWARE\Microsoft\Windows Defender\Exclusions\Paths", "Pfad-Ausnahme");
            CheckExclusions(ctx, @"SOFTWARE\Microsoft\Windows Defender\Exclusions\Processes", "Prozess-Ausnahme");
            CheckExclusions(ctx, @"SOFTWARE\Microsoft\Windows Defender\Exclusions\Extensions", "Erweiterungs-Ausnahme");
            CheckExclusions(ctx, @"SOFTWARE\Policies\Microsoft\Windows Defender\Exclusions\Paths", "Policy-Pfad-Ausnahme");
            CheckExclusions(ctx, @"SOFTWARE\Policies\Microsoft\Windows Defender\Exclusions\Processes", "Policy-Prozess-Ausnahme");
            CheckTamperedViaPowerShell(ctx);
        }

        private void CheckRegistryFlag(ScanContext ctx)
        {
            try
            {
                // The key is opened read-only. A missing policy key gives null, which means no
                // policy is set, so nothing is reported.
                using (var k = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\Policies\Microsoft\Windows Defender", false))
                {
                    if (k == null) return;
                    var v = k.GetValue("DisableAntiSpyware");
                    // Only a DWORD equal to 1 counts. A value stored as a string, or any other
                    // number, is ignored.
                    if (v is int && (int)v == 1)
                    {
                        var f = new ScanFinding
                        {
                            Kind = FindingKind.DefenderDisabled,
                            Risk = RiskLevel.High,
                            Title = I18n.T("f_def_policy_title"),
                            Description = I18n.T("f_def_policy_desc"),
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
                using (var k = Registry.LocalMachine.OpenSubKey(subkey, false))
                {
                    if (k == null) return;
                    // Each value name becomes its own finding, so five excluded folders give five
                    // findings. The default value, whose name is empty, is skipped.
                    foreach (var name in k.GetValueNames())
                    {
                        if (string.IsNullOrEmpty(name)) continue;
                        var risk = LooksDangerousExclusion(name);
                        var f = new ScanFinding
                        {
                            Kind = FindingKind.DefenderExclusion,
                            Risk = risk,
                            Title = label + ": " + name,
                            Description = risk == RiskLevel.High
                                ? I18n.T("f_def_excl_wide")
                                : I18n.T("f_def_excl_normal"),
                            Location = subkey,
                            Evidence = name,
                            RequiresAdmin = true
                        };
                        // The payload keeps the raw key path and value name, so a later step can
                        // find this exact exclusion again.
                        f.Payload["subkey"] = subkey;
                        f.Payload["name"] = name;
                        ctx.Add(f);
                    }
                }
            }
            catch { }
        }

        private static RiskLevel LooksDangerousExclusion(string name)
        {
            var ll = name.ToLowerInvariant().TrimEnd('\\');
            foreach (var bad in new[] {
                @"c:", @"c:\", @"c:\users", @"c:\windows", @"c:\program files",
                @"c:\program files (x86)", @"%userprofile%" })
            {
                // The list entries are trimmed the same way, so "c:\" and "c:" both compare as
                // "c:". Matching is exact, so a subfolder of a listed folder does not count as
                // High.
                if (ll == bad.TrimEnd('\\')) return RiskLevel.High;
            }
            if (ll.EndsWith(":") || ll.EndsWith(":\\")) return RiskLevel.High;
            if (ll == "*" || ll == "*.*" || ll == "*.exe") return RiskLevel.High;
            return RiskLevel.Medium;
        }

        private void CheckTamperedViaPowerShell(ScanContext ctx)
        {
            try
            {
                // ConvertTo-Csv prints a header row and then one row of quoted values in the
                // selected column order. The parsing below depends on that column order.
                var psi = new ProcessStartInfo(
                    "powershell.exe",
                    "-NoProfile -ExecutionPolicy Bypass -Command \"Get-MpComputerStatus | Select-Object AntivirusEnabled, RealTimeProtectionEnabled, IsTamperProtected | ConvertTo-Csv -NoTypeInformation\"")
                {
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    StandardOutputEncoding = System.Text.Encoding.UTF8
                };
                using (var p = Process.Start(psi))
                {
                    // Both pipes are read while waiting, so neither can fill up and stall
                    // PowerShell. A PowerShell that has not exited after 8 seconds is ended.
                    var read = p.StandardOutput.ReadToEndAsync();
                    p.StandardError.ReadToEndAsync();
                    // On timeout the process is killed and the check ends without a finding.
                    if (!p.WaitForExit(8000)) { p.Kill(); return; }
                    var outp = read.Result;
                    if (string.IsNullOrWhiteSpace(outp)) return;
                    // The first line is the header and the second holds the values. Trim below
                    // removes the carriage return that splitting on \n leaves behind.
                    var lines = outp.Split('\n');
                    if (lines.Length < 2) return;
                    var fields = lines[1].Trim().Replace("\"", "").Split(',');
                    if (fields.Length < 2) return;
                    // Fields are read by position: the first is AntivirusEnabled and the second is
                    // RealTimeProtectionEnabled. For "True","False","True" the quotes are
                    // stripped, av is true and rt is false, so a finding is made.
                    bool av = string.Equals(fields[0], "True", StringComparison.OrdinalIgnoreCase);
                    bool rt = string.Equals(fields[1], "True", StringComparison.OrdinalIgnoreCase);
                    // Either switch being off is enough for one High finding. The whole CSV output
                    // is kept as evidence.
                    if (!av || !rt)
                    {
                        var f = new ScanFinding
                        {
                            Kind = FindingKind.DefenderDisabled,
                            Risk = RiskLevel.High,
                            Title = I18n.T("f_def_rt_title"),
                            Description = I18n.T("f_def_rt_desc", av, rt),
                            Location = "Windows Defender",
                            Evidence = outp.Trim(),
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
