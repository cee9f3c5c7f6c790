/*
 * Implements the app's self-update path. FetchManifestAsync pulls a small JSON feed, and Parse
 * extracts version, url, release date and notes from it with regular expressions. A manifest is
 * returned only when its url passes IsAllowed. IsNewer compares the feed version with
 * CurrentVersion on major, minor and build only. DownloadAsync streams the installer to the temp
 * folder with progress, re-checks the host after redirects and sanity-checks the file, and
 * RunInstaller then launches it with silent switches. Two shared HttpClient instances keep the
 * short manifest timeout apart from the long download timeout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace QuaviTec
{
    /// <summary>
    /// Checks for and installs updates of this app itself. Self-contained: no other product, no license.
    /// </summary>
    internal static class AppUpdater
    {
        // THIS app's own version feed.
        private const string ManifestUrl = "https://www.elnelia.com/updates/power-eraser.json";

        /// <summary>
        /// Shared for the whole process; since SendAsync here reads the full body by default, the
        /// 10 s limit covers the entire manifest request.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        // Large Setup downloads — the short 10 s Http timeout above is meant only for the small manifest JSON,
        // so it would abort any realistic Setup download mid-transfer. This client allows up to 10 minutes.
        private static readonly HttpClient DownloadHttp = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };

        public static string CurrentVersion()
        {
            var v = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            return v is null ? "0.0.0" : $"{v.Major}.{v.Minor}.{Math.Max(0, v.Build)}";
        }

        /// <summary>Only our own site (HTTPS) – prevents a manipulated manifest from smuggling in an
        /// arbitrary URL and running that as an installer.</summary>
        private static bool IsAllowed(string url) =>
            Uri.TryCreate(url, UriKind.Absolute, out var u)
            && u.Scheme == Uri.UriSchemeHttps
            && (u.Host.Equals("elnelia.com", StringComparison.OrdinalIgnoreCase)
                || u.Host.Equals("www.elnelia.com", StringComparison.OrdinalIgnoreCase));

        public static async Task<Manifest?> FetchManifestAsync()
        {
            try
            {
                // The tick-count query parameter makes every request URL unique, so no
                // intermediate cache can serve an older manifest.
                using var req = new HttpRequestMessage(HttpMethod.Get,
                    ManifestUrl + "?t=" + DateTime.UtcNow.Ticks);
                req.Headers.UserAgent.ParseAdd("QuaviTec/" + CurrentVersion());
                using var resp = await Http.SendAsync(req).ConfigureAwait(false);
                if (!resp.IsSuccessStatusCode) return null;
                var json = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                var m = Parse(json);
                // A manifest whose url fails IsAllowed is dropped entirely, just like a bad status
                // or any exception caught below. Callers therefore see null for every kind of
                // failure.
                return m is not null && IsAllowed(m.Url) ? m : null;
            }
            catch (Exception) { return null; }
        }

        private static string GetString(string json, string key)
        {
            // Finds the first textual occurrence of "key": "string" anywhere in the text, allowing
            // backslash escapes inside the value, and passes the capture through Regex.Unescape.
            // The scan is not aware of nesting. A missing key or a non-string value (number,
            // object) yields an empty string.
            var m = Regex.Match(json, "\"" + Regex.Escape(key) + "\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"",
                                RegexOptions.Singleline);
            return m.Success ? Regex.Unescape(m.Groups[1].Value) : "";
        }

        private static Manifest? Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return null;

            // The object-valued "notes_i18n" defeats the single-value scanner (its nested keys would be
            // found instead of the top-level ones) – so it is lifted out of the JSON first.
            string i18nPart = "";
            // Accepts only a flat object made of characters other than braces and quotes, or whole
            // quoted strings that may contain braces. A nested object inside notes_i18n makes the
            // match fail, and the text is then left in place.
            var io = Regex.Match(json,
                "\"notes_i18n\"\\s*:\\s*\\{(?<o>(?:[^{}\"]|\"(?:[^\"\\\\]|\\\\.)*\")*)\\}", RegexOptions.Singleline);
            // Cutting by index and length removes the whole "notes_i18n": {...} span, so the
            // lookups below cannot hit its inner keys. The kept body is rewrapped in braces so
            // NotesFor can scan it with GetString.
            if (io.Success) { i18nPart = "{" + io.Groups["o"].Value + "}"; json = json.Remove(io.Index, io.Length); }

            string version = GetString(json, "version");
            string url = GetString(json, "url");
            // Version and url are required; released and notes may come back empty.
            if (string.IsNullOrWhiteSpace(version) || string.IsNullOrWhiteSpace(url)) return null;
            return new Manifest
            {
                Version = version.Trim(),
                Url = url.Trim(),
                Released = GetString(json, "released"),
                Notes = GetString(json, "notes"),
                NotesI18nJson = i18nPart,
            };
        }

        public static bool IsNewer(string remote, string local)
        {
            // Any parse failure in Normalize (an empty or non-numeric part such as "1.x") is
            // caught and reported as not newer, so a malformed version never triggers an update.
            try { return Normalize(remote) > Normalize(local); } catch { return false; }
        }

        /// <summary>
        /// "1.4.0-beta.1" → Version(1,4,0). The pre-release suffix (everything after the first "-") is cut
        /// off – this comparison is not SemVer-strict; a final version is therefore not newer than its own
        /// pre-release. Extra components beyond the third are dropped, and missing ones are padded with zeros.
        /// </summary>
        private static Version Normalize(string s)
        {
            // Example: " 2.10.3-rc1 " becomes "2.10.3", giving parts 2, 10 and 3, and Version
            // compares them numerically, so 2.10 is newer than 2.9. "2" alone becomes
            // Version(2,0,0).
            var stable = s.Trim().Split('-')[0];
            var parts = stable.Split('.');
            int major = parts.Length > 0 ? int.Parse(parts[0]) : 0;
            int minor = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            int build = parts.Length > 2 ? int.Parse(parts[2]) : 0;
            return new Version(major, minor, build);
        }

        public static async Task<string> DownloadAsync(Manifest m, IProgress<int>? progress, CancellationToken ct)
        {
            // Every failure throws, so the caller receives the temp path only after all checks
            // below have passed.
            if (!IsAllowed(m.Url)) throw new InvalidOperationException("URL");
            // The version only ends up in a filename; only digits and dots are kept, so a crafted manifest
            // cannot carry a path component.
            string safeVer = Regex.Replace(m.Version, @"[^0-9.]", "");
            string tmp = Path.Combine(Path.GetTempPath(), "elnelia-update-" + safeVer + "-PowerEraser-Setup.exe");
            using var req = new HttpRequestMessage(HttpMethod.Get, m.Url);
            req.Headers.UserAgent.ParseAdd("QuaviTec/" + CurrentVersion());
            // ResponseHeadersRead returns once headers arrive, so the body is streamed to disk
            // rather than buffered in memory; the 10-minute client timeout still bounds the call.
            using var resp = await DownloadHttp.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, ct);
            resp.EnsureSuccessStatusCode();
            // A redirect is followed by default and the final URL never went through IsAllowed(),
            // which only screened the manifest URL – do not download from a foreign host.
            if (resp.RequestMessage?.RequestUri is { } finalUri && !IsAllowed(finalUri.ToString()))
                throw new InvalidOperationException("Redirect");
            // -1 marks an unknown length and disables progress reports.
            long total = resp.Content.Headers.ContentLength ?? -1;
            using (var s = await resp.Content.ReadAsStreamAsync())
            using (var fs = File.Create(tmp))
            {
                var buf = new byte[81920];
                long done = 0; int last = -1;
                int read;
                while ((read = await s.ReadAsync(buf, 0, buf.Length, ct)) > 0)
                {
                    await fs.WriteAsync(buf, 0, read, ct);
                    done += read;
                    if (total > 0 && progress is not null)
                    {
                        // Example: 5,000,000 of 20,000,000 bytes gives 25. A report is sent only
                        // when the whole percent changes, so at most 101 reports are made.
                        int pct = (int)(done * 100 / total);
                        if (pct != last) { last = pct; progress.Report(pct); }
                    }
                }
            }
            // Runs after the writer has been disposed, so the complete file is checked. It must be
            // at least 100 KiB and start with bytes 0x4D then 0x5A, or the download is rejected.
            using var fcheck = File.OpenRead(tmp);
            if (fcheck.Length < 100 * 1024 || fcheck.ReadByte() != 0x4D || fcheck.ReadByte() != 0x5A)
                throw new InvalidOperationException("Setup");
            return tmp;
        }

        public static void RunInstaller(string path)
        {
            // UseShellExecute lets the shell start the file. The switches request silent mode,
            // suppressed message boxes, no restart and closing of running applications. The method
            // returns as soon as the process is started.
            Process.Start(new ProcessStartInfo
            {
                FileName = path,
                Arguments = "/SILENT /SUPPRESSMSGBOXES /NORESTART /CLOSEAPPLICATIONS",
                UseShellExecute = true,
            });
        }

        /// <summary>
        /// Plain data holder filled by Parse; every field defaults to an empty string.
        /// </summary>
        public sealed class Manifest
        {
            public string Version = "";
            public string Url = "";
            public string Released = "";
            public string Notes = "";
            public string NotesI18nJson = "";

            public string NotesFor(string lang)
            {
                // German returns the top-level Notes directly. Other languages try their own
                // entry, then English, then Notes. Example: "fr" with only an "en" entry in the
                // map yields the English text.
                if (lang != "de" && !string.IsNullOrEmpty(NotesI18nJson))
                {
                    var hit = GetString(NotesI18nJson, lang);
                    if (!string.IsNullOrWhiteSpace(hit)) return hit;
                    if (lang != "en")
                    {
                        var en = GetString(NotesI18nJson, "en");
                        if (!string.IsNullOrWhiteSpace(en)) return en;
                    }
                }
                return Notes ?? "";
            }
        }
    }
}
