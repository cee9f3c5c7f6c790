/*
 * Runs three independent checks in a fixed order: the hosts file, the per-user proxy, then the DNS
 * servers of active adapters. Each check reports its own progress line and adds its findings to
 * the shared context. A read failure quietly ends only that check, with no finding. Cancellation
 * is checked inside the loops over hosts lines and over network adapters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace QuaviTec.Scanners
{
    /// <summary>
    /// Drei kleine, nützliche Prüfungen: die Hosts-Datei, die systemweiten Proxy-Einstellungen
    /// in der Registry und die DNS-Server der physischen Netzwerkkarten. Bei letzterem sind wir
    /// streng, sonst würden fast alle Hotel- oder Vereins-WLANs als verdächtig gemeldet.
    /// </summary>
    public sealed class HostsProxyDnsScanner : IScanner
    {
        public string Name { get { return I18n.T("sc_hosts"); } }

        public void Run(ScanContext ctx)
        {
            ScanHosts(ctx);
            ScanProxy(ctx);
            ScanDns(ctx);
        }

        private void ScanHosts(ScanContext ctx)
        {
            ctx.Report(I18n.T("rep_hosts"));
            var path = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.System),
                "drivers\\etc\\hosts");
            // A missing or unreadable hosts file yields no finding.
            if (!File.Exists(path)) return;
            string[] lines;
            try { lines = File.ReadAllLines(path); }
            catch { return; }

            var nonDefault = new List<string>();
            foreach (var raw in lines)
            {
                if (ctx.Cancel.IsCancellationRequested) return;
                var line = raw.Trim();
                // Every non-blank line that does not start with # counts, including ordinary
                // localhost mappings. A trailing comment does not exclude a line.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                nonDefault.Add(line);
            }
            // All counted lines go into one High finding, with the count in the title and the
            // lines joined by newlines as evidence. A file that holds only comments produces
            // nothing.
            if (nonDefault.Count == 0) return;

            var f = new ScanFinding
            {
                Kind = FindingKind.HostsEntry,
                Risk = RiskLevel.High,
                Title = I18n.T("f_hosts_title", nonDefault.Count),
                Description = I18n.T("f_hosts_desc"),
                Location = path,
                Evidence = string.Join("\n", nonDefault.ToArray()),
                RequiresAdmin = true
            };
            f.Payload["path"] = path;
            ctx.Add(f);
        }

        private void ScanProxy(ScanContext ctx)
        {
            ctx.Report(I18n.T("rep_proxy"));
            try
            {
                // Only the current user's Internet Settings key is read.
                using (var k = Registry.CurrentUser.OpenSubKey(
                    @"Software\Microsoft\Windows\CurrentVersion\Internet Settings", false))
                {
                    if (k == null) return;
                    var enable = k.GetValue("ProxyEnable");
                    var server = k.GetValue("ProxyServer") as string;
                    // Both conditions are needed: ProxyEnable stored as DWORD 1 and a non-empty
                    // ProxyServer string. A server left over while ProxyEnable is 0 is not
                    // reported. Unlike the other findings in this file, this one leaves
                    // RequiresAdmin unset, which fits a per-user key.
                    if (enable is int && (int)enable == 1 && !string.IsNullOrEmpty(server))
                    {
                        var f = new ScanFinding
                        {
                            Kind = FindingKind.ProxySetting,
                            Risk = RiskLevel.Medium,
                            Title = I18n.T("f_proxy_title", server),
                            Description = I18n.T("f_proxy_desc"),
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
            ctx.Report(I18n.T("rep_dns"));
            try
            {
                foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ctx.Cancel.IsCancellationRequested) return;
                    // Only adapters that are up are examined, and loopback and tunnel interfaces
                    // are skipped.
                    if (nic.OperationalStatus != OperationalStatus.Up) continue;
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Tunnel) continue;

                    var props = nic.GetIPProperties();
                    // Each DNS address is judged on its own. The same address configured on two
                    // adapters therefore yields two findings.
                    foreach (var dns in props.DnsAddresses)
                    {
                        var s = dns.ToString();
                        if (string.IsNullOrEmpty(s)) continue;
                        // IPv6 link-local (fe80…), unique-local (fc00::/7) and site-local addresses
                        // are set by the local network and are not reported.
                        if (s.StartsWith("fe80") || dns.IsIPv6UniqueLocal || dns.IsIPv6SiteLocal) continue;
                        // Addresses in 192.168., 10. or 172.16. to 172.31. are skipped, so a router
                        // handed out by a home, hotel or club network is not reported.
                        if (s.StartsWith("192.168.") || s.StartsWith("10.") || (s.StartsWith("172.") && dns.GetAddressBytes()[1] is >= 16 and <= 31)) continue;
                        // The allow-list compares the printed address text, so only these exact
                        // addresses are passed over.
                        if (TrustedDns.Contains(s)) continue;

                        var f = new ScanFinding
                        {
                            Kind = FindingKind.DnsOverride,
                            Risk = RiskLevel.Medium,
                            Title = I18n.T("f_dns_title", nic.Name, s),
                            Description = I18n.T("f_dns_desc"),
                            Location = nic.Name,
                            Evidence = s,
                            RequiresAdmin = true
                        };
                        // The payload stores the adapter Id, while the adapter's display name
                        // serves as title and location.
                        f.Payload["adapter"] = nic.Id;
                        f.Payload["dns"] = s;
                        ctx.Add(f);
                    }
                }
            }
            catch { }
        }

        // Eine kleine Allow-Liste. Wer diese Werte setzt, hat derzeit kaum Anlass, Adware
        // aufzuspielen.
        private static readonly HashSet<string> TrustedDns = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "1.1.1.1", "1.0.0.1",
            "8.8.8.8", "8.8.4.4",
            "9.9.9.9", "149.112.112.112",
            "208.67.222.222", "208.67.220.220",
            "94.140.14.14", "94.140.15.15",
            "76.76.2.0", "76.76.10.0" // Control D
        };
    }
}
