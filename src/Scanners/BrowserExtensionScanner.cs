/*
 * Lists browser extensions and flags startup pages that look like hijacks, adding each result to
 * the ScanContext. For the folders in the chromium list it reads profiles named Default or Profile
 * N: their Extensions folders and the startup_urls list in Preferences. For each profile under
 * ffBase it reads extensions.json and the homepage entry in prefs.js. These files are searched
 * with regular expressions rather than parsed, and missing or unreadable files and folders produce
 * no finding. Extensions are Info unless their id is in Rules.Current.BadExtensionIds; startup
 * pages are reported only when LooksSuspicious accepts them, and then always as High.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
namespace QuaviTec.Scanners
{
    public sealed class BrowserExtensionScanner : IScanner
    {
        public string Name { get { return I18n.T("sc_ext"); } }

        public void Run(ScanContext ctx)
        {
            string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string appData      = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            var chromium = new List<KeyValuePair<string,string>>
            {
                new KeyValuePair<string,string>("Chrome", Path.Combine(localAppData, @"Google\Chrome\User Data")),
                new KeyValuePair<string,string>("Edge",   Path.Combine(localAppData, @"Microsoft\Edge\User Data")),
                new KeyValuePair<string,string>("Brave",  Path.Combine(localAppData, @"BraveSoftware\Brave-Browser\User Data")),
                new KeyValuePair<string,string>("Vivaldi", Path.Combine(localAppData, @"Vivaldi\User Data")),
            };

            foreach (var b in chromium)
            {
                // Cancellation is checked only between the chromium entries; the profiles under
                // ffBase are scanned without checks.
                if (ctx.Cancel.IsCancellationRequested) return;
                if (!Directory.Exists(b.Value)) continue;
                ctx.Report(I18n.T("rep_ext", b.Key));
                ScanChromiumExtensions(ctx, b.Key, b.Value);
                ScanChromiumStartup(ctx, b.Key, b.Value);
            }

            string ffBase = Path.Combine(appData, @"Mozilla\Firefox\Profiles");
            if (Directory.Exists(ffBase))
            {
                ctx.Report(I18n.T("rep_ext", "Firefox"));
                foreach (string p in SafeDirs(ffBase))
                {
                    ScanFirefoxExtensions(ctx, p);
                    ScanFirefoxStartup(ctx, p);
                }
            }
        }

        void ScanChromiumExtensions(ScanContext ctx, string browser, string root)
        {
            foreach (string profile in SafeDirs(root))
            {
                string pn = Path.GetFileName(profile);
                if (pn != "Default" && !pn.StartsWith("Profile ", StringComparison.OrdinalIgnoreCase)) continue;
                string extDir = Path.Combine(profile, "Extensions");
                if (!Directory.Exists(extDir)) continue;
                foreach (string ext in SafeDirs(extDir))
                {
                    string extId = Path.GetFileName(ext);
                    /* Take the first version directory under the extension id. */
                    string firstVersion = null;
                    // Only the first version directory the enumeration yields is read, and an
                    // extension folder with no version folder is skipped.
                    foreach (string v in SafeDirs(ext)) { firstVersion = v; break; }
                    if (firstVersion == null) continue;
                    string manifest = Path.Combine(firstVersion, "manifest.json");
                    string name = extId;
                    string desc = "";
                    try
                    {
                        if (File.Exists(manifest))
                        {
                            string raw = File.ReadAllText(manifest);
                            // ExtractString takes the first matching key anywhere in the manifest
                            // text. Without a readable manifest, the title stays the id and the
                            // description falls back to the generic text.
                            name = ExtractString(raw, "name") ?? extId;
                            desc = ExtractString(raw, "description") ?? "";
                        }
                    }
                    catch { }
                    // Only a listed id makes a finding High and preselected; every other extension
                    // is reported as Info.
                    RiskLevel risk = Rules.Current.BadExtensionIds.Contains(extId) ? RiskLevel.High : RiskLevel.Info;
                    var f = new ScanFinding
                    {
                        Kind = FindingKind.BrowserExtension,
                        Risk = risk,
                        Title = browser + ": " + name,
                        Description = risk == RiskLevel.High ? I18n.T("f_ext_bad") : (string.IsNullOrEmpty(desc) ? I18n.T("f_ext_normal") : desc),
                        Location = ext,
                        Evidence = extId,
                    };
                    f.Payload["browser"] = browser;
                    f.Payload["ext_id"] = extId;
                    f.Payload["ext_path"] = ext;
                    f.IsSelected = risk == RiskLevel.High;
                    ctx.Add(f);
                }
            }
        }

        void ScanChromiumStartup(ScanContext ctx, string browser, string root)
        {
            /* Check the Preferences file for startup_urls */
            foreach (string profile in SafeDirs(root))
            {
                string pn = Path.GetFileName(profile);
                if (pn != "Default" && !pn.StartsWith("Profile ", StringComparison.OrdinalIgnoreCase)) continue;
                string pref = Path.Combine(profile, "Preferences");
                if (!File.Exists(pref)) continue;
                string raw;
                try { raw = File.ReadAllText(pref); } catch { continue; }
                var su = new Regex("\"startup_urls\"\\s*:\\s*\\[(?<urls>[^\\]]*)\\]", RegexOptions.Singleline);
                Match m = su.Match(raw);
                if (!m.Success) continue;
                foreach (Match u in Regex.Matches(m.Groups["urls"].Value, "\"([^\"]+)\""))
                {
                    string url = u.Groups[1].Value;
                    if (!LooksSuspicious(url)) continue;
                    var f = new ScanFinding
                    {
                        Kind = FindingKind.BrowserHijack,
                        Risk = RiskLevel.High,
                        Title = I18n.T("f_hijack_title", browser),
                        Description = I18n.T("f_hijack_desc", url),
                        Location = pref,
                        Evidence = url,
                    };
                    f.Payload["browser"] = browser;
                    f.Payload["prefs"] = pref;
                    ctx.Add(f);
                }
            }
        }

        void ScanFirefoxExtensions(ScanContext ctx, string profileDir)
        {
            string extJson = Path.Combine(profileDir, "extensions.json");
            if (!File.Exists(extJson)) return;
            string raw;
            try { raw = File.ReadAllText(extJson); } catch { return; }
            /* A blunt approach: each "id" followed by "syncGUID" is an add-on. We just list ids as reference. */
            var ids = new Regex("\"id\"\\s*:\\s*\"([^\"]+)\"\\s*,\\s*\"syncGUID\"", RegexOptions.Singleline);
            // Only an "id" directly followed by a "syncGUID" key counts as an add-on, and ids
            // ending in @mozilla.org are skipped. These findings are never preselected.
            foreach (Match m in ids.Matches(raw))
            {
                string id = m.Groups[1].Value;
                if (id.EndsWith("@mozilla.org", StringComparison.OrdinalIgnoreCase)) continue;
                var f = new ScanFinding
                {
                    Kind = FindingKind.BrowserExtension,
                    Risk = RiskLevel.Info,
                    Title = "Firefox: " + id,
                    Description = I18n.T("f_ext_normal"),
                    Location = extJson,
                    Evidence = id,
                };
                f.Payload["browser"] = "Firefox";
                f.Payload["ext_id"] = id;
                f.IsSelected = false;
                ctx.Add(f);
            }
        }

        void ScanFirefoxStartup(ScanContext ctx, string profileDir)
        {
            string prefsJs = Path.Combine(profileDir, "prefs.js");
            if (!File.Exists(prefsJs)) return;
            string raw;
            try { raw = File.ReadAllText(prefsJs); } catch { return; }
            // Only the first browser.startup.homepage entry is read, and its whole quoted value is
            // checked as one URL.
            var home = new Regex("user_pref\\(\"browser\\.startup\\.homepage\"\\s*,\\s*\"([^\"]+)\"", RegexOptions.Singleline);
            Match m = home.Match(raw);
            if (!m.Success) return;
            string url = m.Groups[1].Value;
            if (!LooksSuspicious(url)) return;
            var f = new ScanFinding
            {
                Kind = FindingKind.BrowserHijack,
                Risk = RiskLevel.High,
                Title = I18n.T("f_hijack_title", "Firefox"),
                Description = I18n.T("f_hijack_desc", url),
                Location = prefsJs,
                Evidence = url,
            };
            f.Payload["browser"] = "Firefox";
            f.Payload["prefs"] = prefsJs;
            ctx.Add(f);
        }

        /// <summary>
        /// The allow-list is tested first, so a URL containing any of these search-site fragments
        /// is never flagged, even if it also holds a hint. A URL matching no hint is not suspicious
        /// either. Hints are compared as stored against the lowercased URL, so only lowercase hints
        /// can match. Empty hints are skipped because every string contains the empty string.
        /// </summary>
        static bool LooksSuspicious(string url)
        {
            string u = url.ToLowerInvariant();
            string[] safe = new[] { "google.", "bing.", "duckduckgo.", "ecosia.", "startpage.", "yahoo.",
                                    "yandex.", "qwant.", "kagi.", "baidu.", "elnelia." };
            foreach (string s in safe) { if (u.Contains(s)) return false; }
            foreach (string kw in Rules.Current.HijackHints) { if (!string.IsNullOrEmpty(kw) && u.Contains(kw)) return true; }
            return false;
        }

        /// <summary>
        /// Matches the quoted key, a colon and a quoted value that may contain backslash escapes;
        /// Regex.Unescape then turns sequences such as \" back into characters. Returns null when
        /// the key is missing, and callers substitute a default.
        /// </summary>
        static string ExtractString(string json, string key)
        {
            var rx = new Regex("\"" + Regex.Escape(key) + "\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"", RegexOptions.Singleline);
            Match m = rx.Match(json);
            if (!m.Success) return null;
            return Regex.Unescape(m.Groups[1].Value);
        }

        /// <summary>
        /// An exception from the enumeration call, such as for a missing or denied folder, yields
        /// an empty sequence instead.
        /// </summary>
        static IEnumerable<string> SafeDirs(string path)
        {
            try { return Directory.EnumerateDirectories(path); }
            catch { return new string[0]; }
        }
    }
}
