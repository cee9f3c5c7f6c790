/*
 * Checks whether the current Windows identity holds the built-in Administrators role. If it
 * doesn't, the running executable can be relaunched through the UAC "runas" verb, after which the
 * current WPF application shuts down.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Windows;

namespace QuaviTec.Remediation
{
    public static class Elevation
    {
        public static bool IsAdministrator()
        {
            // Any exception while reading the identity counts as not elevated.
            try
            {
                using (WindowsIdentity id = WindowsIdentity.GetCurrent())
                {
                    return new WindowsPrincipal(id).IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
            catch { return false; }
        }

        public static bool RestartElevated()
        {
            try
            {
                string exe = Environment.ProcessPath;
                // The runas verb only takes effect with UseShellExecute set. If the user declines
                // the UAC prompt, Process.Start throws and the catch handles it, so the app keeps
                // running and false is returned.
                ProcessStartInfo psi = new ProcessStartInfo(exe)
                {
                    UseShellExecute = true,
                    Verb = "runas",
                    WorkingDirectory = Path.GetDirectoryName(exe) ?? ""
                };
                Process.Start(psi);
                // Shutdown is reached only after Process.Start returned without throwing.
                Application.Current.Shutdown();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(I18n.T("elev_failed", ex.Message),
                    "QuaviTec", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
        }
    }
}
