using System;
using System.Management;
using System.ServiceProcess;

namespace QuaviTec.Scanners
{
    /// <summary>
    /// Sieht Windows-Dienste an und meldet solche, deren Programm nicht als vertrauenswürdig
    /// eingestuft wird und nicht auf unserer Whitelist steht. Deaktivierte Dienste werden übergangen.
    /// </summary>
    public sealed class ServiceScanner : IScanner
    {
        /// <summary>
        /// The text comes from I18n on every read, so the name follows the current language.
        /// </summary>
        public string Name { get { return I18n.T("sc_services"); } }

        public void Run(ScanContext ctx)
        {
            ctx.Report(I18n.T("rep_services"));

            try
            {
                using (var searcher = new ManagementObjectSearcher(
                    "SELECT Name, DisplayName, PathName, StartMode, State FROM Win32_Service"))
                using (var collection = searcher.Get())
                {
                    foreach (ManagementObject svc in collection)
                    {
                        // Cancellation is checked once per service. Returning here still disposes
                        // the current object through the finally and the collection through the
                        // using blocks.
                        if (ctx.Cancel.IsCancellationRequested) return;
                        try
                        {
                            var name        = svc["Name"] as string ?? "";
                            var displayName = svc["DisplayName"] as string ?? name;
                            var path        = svc["PathName"] as string ?? "";
                            var startMode   = svc["StartMode"] as string ?? "";
                            var state       = svc["State"] as string ?? "";

                            // Services with no image path give nothing to classify and are
                            // skipped.
                            if (string.IsNullOrEmpty(path)) continue;
                            if (startMode.Equals("Disabled", StringComparison.OrdinalIgnoreCase)) continue;

                            // Reduces the command line to the executable so the whitelist and the
                            // classification see a file path, not the arguments.
                            var exe = ExtractFirstPath(path);
                            if (ElneliaWhitelist.IsWhitelisted(exe)) continue;

                            var cls = AutostartScanner.ClassifyTarget(exe);
                            // This relies on RiskLevel being ordered so that High is reported and
                            // every lower level is passed over.
                            if (cls < RiskLevel.High) continue;

                            var f = new ScanFinding
                            {
                                Kind = FindingKind.SuspiciousService,
                                Risk = RiskLevel.High,
                                Title = I18n.T("f_service_title", displayName),
                                Description = I18n.T("f_service_desc", exe, state, startMode),
                                Location = "Service: " + name,
                                Evidence = path,
                                RequiresAdmin = true
                            };
                            // The quarantine step reads these payload keys, so they must keep
                            // their names.
                            f.Payload["service"] = name;
                            f.Payload["path"] = exe;
                            ctx.Add(f);
                        }
                        finally { svc.Dispose(); }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failing WMI query ends the whole service check with one report line instead of
                // aborting the scan.
                ctx.Report(I18n.T("rep_services_fail", ex.Message));
            }
        }

        /// <summary>
        /// "\"C:\\Program Files\\A\\svc.exe\" -k x" gives C:\Program Files\A\svc.exe.
        /// "C:\\Windows\\svc.exe -k x" gives everything up to ".exe", or up to the first space when
        /// there is no ".exe". A quote with no closing partner falls through to these rules.
        /// </summary>
        private static string ExtractFirstPath(string raw)
        {
            if (string.IsNullOrWhiteSpace(raw)) return "";
            var rest = raw.Trim();
            if (rest.Length >= 2 && rest[0] == '\"')
            {
                int end = rest.IndexOf('\"', 1);
                if (end > 0) return rest.Substring(1, end - 1);
            }
            int sp = AutostartScanner.UnquotedPathEnd(rest);
            return sp > 0 ? rest.Substring(0, sp) : rest;
        }

        /// <summary>Bequemer Helfer für das Quarantäne-Programm außerhalb dieser Klasse.</summary>
        public static bool TryStopAndDisable(string serviceName, out string error)
        {
            error = null;
            try
            {
                using (var svc = new ServiceController(serviceName))
                {
                    // Only a running service is stopped. A service in any other state goes
                    // straight to being disabled.
                    if (svc.Status == ServiceControllerStatus.Running)
                    {
                        svc.Stop();
                        // If the service is not stopped within 15 seconds, a TimeoutException goes
                        // to the catch, and the service is then left enabled.
                        svc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(15));
                    }
                }
                // Backslashes and single quotes are escaped because the name sits inside a quoted
                // WMI object path.
                var escaped = serviceName.Replace("\\", "\\\\").Replace("'", "\\'");
                using (var m = new ManagementObject(
                    string.Format("Win32_Service.Name='{0}'", escaped)))
                {
                    // ChangeStartMode returns 0 on success and a WMI status code otherwise.
                    object rc = m.InvokeMethod("ChangeStartMode", new object[] { "Disabled" });
                    if (Convert.ToUInt32(rc) != 0) { error = "ChangeStartMode: " + rc; return false; }
                }
                return true;
            }
            catch (Exception ex) { error = ex.Message; return false; }
        }
    }
}
