/*
 * Checks a remote JSON manifest for a newer version and, if the user agrees, downloads and starts
 * the installer, then shuts the app down. CheckForUpdateAsync calls FetchManifestAsync, which
 * parses the response body with ParseManifest. It then compares the manifest version with
 * CurrentVersion through IsNewer and Normalize. Every failure on that path becomes null or false
 * rather than an exception. PromptAndUpdateAsync shows the versions and notes in a Yes/No box and
 * passes an accepted manifest to DownloadAndRunAsync. One static HttpClient serves both the
 * manifest request and the installer download.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.IO;
using System.Diagnostics;
using System.Windows;

namespace QuaviTec
{
    /// <summary>
    /// Self-service update check against the remotely-hosted manifest.
    /// Never throws — any failure (offline, host down, bad JSON) just yields null
    /// so the app always starts normally. The manifest is a tiny JSON file:
    ///   { "version": "1.0.1", "url": "https://…/Setup.exe", "notes": "…" }
    /// </summary>
    internal static class AppUpdater
    {
        private const string ManifestUrl = "https://updates.vendor.example/power-eraser.json";

        // Reused client. Generous but bounded timeout — this must never stall startup.
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(8) };

        /// <summary>
        /// Holds the values read from the manifest; every property defaults to an empty string, so
        /// a missing optional key yields "" rather than null.
        /// </summary>
        public sealed class Manifest
        {
            public string Version { get; set; } = "";
            public string Url { get; set; } = "";
            public string Released { get; set; } = "";
            public string Notes   { get; set; } = "";
        }

        /// <summary>Current assembly version formatted as "major.minor.build".</summary>
        public static string CurrentVersion()
        {
            var v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            return v == null ? "0.0.0" : $"{v.Major}.{v.Minor}.{v.Build}";
        }

        /// <summary>
        /// Fetch the manifest. Returns null on any failure.
        /// </summary>
        public static async System.Threading.Tasks.Task<Manifest> FetchManifestAsync()
        {
            try
            {
                // The User-Agent is cleared before it is added so repeated checks don't pile up
                // duplicate product tokens on the shared client's default headers.
                Http.DefaultRequestHeaders.UserAgent.Clear();
                Http.DefaultRequestHeaders.UserAgent.ParseAdd("QuaviTec/" + CurrentVersion());
                // A non-success status or the 8-second timeout throws here and lands in the catch
                // below; ConfigureAwait(false) means the continuation need not resume on the UI
                // thread.
                var json = await Http.GetStringAsync(ManifestUrl).ConfigureAwait(false);
                return ParseManifest(json);
            }
            catch (Exception)
            {
                return null;  // silent — updates are never critical
            }
        }

        /// <summary>
        /// Each key is looked up by regex as a "key": "string" pair anywhere in the text, so the
        /// first match wins and non-string values such as numbers or booleans are not found.
        /// Returns null when version or url is missing or blank; released and notes may stay empty.
        /// </summary>
        private static Manifest ParseManifest(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;
            string Get(string key)
            {
                // Match: "key" : "value"   — value may contain escaped quotes/newlines.
                var re = new Regex("\"" + Regex.Escape(key) + "\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"", RegexOptions.Singleline);
                var m = re.Match(json);
                if (!m.Success) return "";
                // Unescape the captured value.
                return Regex.Unescape(m.Groups[1].Value);
            }
            var ver = Get("version");
            var url = Get("url");
            if (string.IsNullOrWhiteSpace(ver) || string.IsNullOrWhiteSpace(url)) return null;
            return new Manifest { Version = ver, Url = url, Released = Get("released"), Notes = Get("notes") };
        }

        /// <summary>
        /// True when `remote` > `local`. Simple dotted-integer compare.
        /// If either is unparseable, we never prompt.
        /// </summary>
        public static bool IsNewer(string remote, string local)
        {
            if (string.IsNullOrWhiteSpace(remote) || string.IsNullOrWhiteSpace(local)) return false;
            try
            {
                // Both sides go through Normalize, so "1.1" against "1.0.5" compares 1.1.0 with
                // 1.0.5 and returns true; a segment like "1-beta" makes int.Parse throw and the
                // catch reports false.
                return Normalize(remote) > Normalize(local);
            }
            catch { return false; }
        }

        private static Version Normalize(string s)
        {
            var parts = s.Trim().Split('.');
            int major = parts.Length > 0 ? int.Parse(parts[0]) : 0;
            int minor = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            int build = parts.Length > 2 ? int.Parse(parts[2]) : 0;
            return new Version(major, minor, build);
        }

        /// <summary>
        /// Runs the silent check. Returns the manifest when a newer version is available,
        /// otherwise null.
        /// </summary>
        public static async System.Threading.Tasks.Task<Manifest> CheckForUpdateAsync()
        {
            var m = await FetchManifestAsync().ConfigureAwait(false);
            if (m == null || string.IsNullOrWhiteSpace(m.Version)) return null;
            return IsNewer(m.Version, CurrentVersion()) ? m : null;
        }

        /// <summary>
        /// Download the installer to the temp folder, launch it silently and shut down the app.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> DownloadAndRunAsync(Manifest m, Window owner = null)
        {
            try
            {
                // Only absolute https addresses are accepted; anything else throws into the catch
                // below, which shows the message only when an owner window is given.
                if (!Uri.TryCreate(m.Url, UriKind.Absolute, out var downloadUri) ||
                    downloadUri.Scheme != Uri.UriSchemeHttps)
                    throw new InvalidOperationException("Ungültige Download-Adresse.");
                // The temp name comes from the normalized version, so downloading the same version
                // again overwrites the earlier file; a version that doesn't parse throws here
                // before any network request.
                var temp = Path.Combine(Path.GetTempPath(), "QuaviTec-Update-" + Normalize(m.Version).ToString(3) + ".exe");
                // ResponseHeadersRead lets the body stream straight to disk instead of buffering
                // the whole installer in memory; the status check runs before the target file is
                // created.
                using (var resp = await Http.GetAsync(downloadUri, HttpCompletionOption.ResponseHeadersRead))
                {
                    resp.EnsureSuccessStatusCode();
                    using (var s = await resp.Content.ReadAsStreamAsync())
                    using (var fs = File.Create(temp))
                        await s.CopyToAsync(fs);
                }

                // /SILENT = no wizard.
                Process.Start(new ProcessStartInfo
                {
                    FileName = temp,
                    Arguments = "/SILENT /NOCANCEL /CLOSEAPPLICATIONS /RESTARTAPPLICATIONS",
                    UseShellExecute = true,
                });

                // Hand off: close ourselves so the installer can replace the exe.
                Application.Current.Shutdown();
                return true;
            }
            catch (Exception ex)
            {
                // Without an owner the failure is silent and the caller only sees false.
                if (owner != null)
                    MessageBox.Show(owner,
                        $"Update konnte nicht heruntergeladen werden:\n{ex.Message}",
                        "QuaviTec – Update fehlgeschlagen",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
        }

        /// <summary>
        /// Show a friendly prompt with version and change notes. If the user accepts,
        /// download and run the installer.
        /// </summary>
        public static async System.Threading.Tasks.Task PromptAndUpdateAsync(Manifest m, Window owner)
        {
            var local = CurrentVersion();
            var msg  = $"Es ist eine neue Version vom QuaviTec verfügbar.\n\n"
                     + $"Aktuell installiert: {local}\nNeu verfügbar:       {m.Version}\n";
            if (!string.IsNullOrWhiteSpace(m.Notes))
                msg += $"\nÄnderungen:\n{m.Notes}\n";
            msg += "\nJetzt herunterladen und installieren? Das Tool wird kurz beendet und nach der Installation neu gestartet.";

            var answer = MessageBox.Show(owner, msg,
                "QuaviTec – Update verfügbar",
                MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Any answer other than Yes, including closing the box, returns without downloading.
            if (answer != MessageBoxResult.Yes) return;

            // The bool result is not needed here, because DownloadAndRunAsync has already shown
            // any failure in the owner window.
            await DownloadAndRunAsync(m, owner);
        }
    }
}
