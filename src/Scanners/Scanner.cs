/*
 * ScanContext carries what every scanner shares: the admin flag, a status callback, a cancellation
 * token and the list that collects findings. BrowserPushScanner walks the five browser roots and
 * gathers each Preferences file found in the root itself and in its Default or Profile N folders.
 * From each file it cuts out the notifications object and reports every site whose setting is 1 as
 * a push subscription. A site is High when its host matches a scareware hint or looks randomly
 * generated, otherwise Medium.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
namespace QuaviTec.Scanners
{
    public sealed class ScanContext
    {
        public bool IsAdmin { get; set; }
        /// <summary>
        /// Defaults to a no-op callback and CancellationToken.None, so a context works without a
        /// status display or cancellation.
        /// </summary>
        public Action<string> Status { get; set; } = s => { };
        public CancellationToken Cancel { get; set; } = CancellationToken.None;
        public List<ScanFinding> Findings { get; } = new List<ScanFinding>();
        /// <summary>
        /// Add locks the list object itself, so code reading Findings while scanners still run has
        /// to lock the same object.
        /// </summary>
        public void Add(ScanFinding f) { lock (Findings) { Findings.Add(f); } }
        /// <summary>
        /// An exception thrown by the status callback is dropped, so it does not end the scan.
        /// </summary>
        public void Report(string what) { try { Status(what); } catch { } }
    }

    public sealed class BrowserPushScanner : IScanner
    {
        public string Name { get { return I18n.T("sc_push"); } }

        public void Run(ScanContext ctx)
        {
            string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            var browsers = new List<KeyValuePair<string,string>>
            {
                new KeyValuePair<string,string>("Chrome", Path.Combine(localAppData, @"Google\Chrome\User Data")),
                new KeyValuePair<string,string>("Edge",   Path.Combine(localAppData, @"Microsoft\Edge\User Data")),
                new KeyValuePair<string,string>("Brave",  Path.Combine(localAppData, @"BraveSoftware\Brave-Browser\User Data")),
                new KeyValuePair<string,string>("Vivaldi", Path.Combine(localAppData, @"Vivaldi\User Data")),
                new KeyValuePair<string,string>("Opera",  Path.Combine(appData, @"Opera Software\Opera Stable")),
            };

            foreach (var b in browsers)
            {
                if (ctx.Cancel.IsCancellationRequested) return;
                if (!Directory.Exists(b.Value)) continue;
                ctx.Report(I18n.T("rep_push", b.Key));
                ScanBrowser(ctx, b.Key, b.Value);
            }
        }

        void ScanBrowser(ScanContext ctx, string browserName, string root)
        {
            /* Profiles: root/Default, root/Profile N, etc. We look at each Preferences file. */
            List<string> prefs = new List<string>();
            // A Preferences file directly in root is also taken, which covers a root that is
            // itself a profile, as the fifth entry's path is.
            string defaultPref = Path.Combine(root, "Preferences");
            if (File.Exists(defaultPref)) prefs.Add(defaultPref);
            foreach (string profile in SafeEnumerateDirectories(root))
            {
                string name = Path.GetFileName(profile);
                if (name == "Default" || name.StartsWith("Profile ", StringComparison.OrdinalIgnoreCase))
                {
                    string p = Path.Combine(profile, "Preferences");
                    if (File.Exists(p)) prefs.Add(p);
                }
            }
            foreach (string pf in prefs)
            {
                if (ctx.Cancel.IsCancellationRequested) return;
                ScanPreferencesFile(ctx, browserName, pf);
            }
        }

        /* We parse the raw "notifications" -> "setting" -> {origin: action} subtree out of the Preferences JSON.
           setting == 1 means "Allow"; setting == 2 means "Block"; setting == 0 means default. */
        void ScanPreferencesFile(ScanContext ctx, string browserName, string prefsPath)
        {
            string raw;
            try { raw = File.ReadAllText(prefsPath); } catch { return; }
            string notif = ExtractObject(raw, "\"notifications\"");
            if (notif == null) return;
            var entries = new System.Text.RegularExpressions.Regex("\"([^\"]+?)\"\\s*:\\s*\\{[^{}]*?\"setting\"\\s*:\\s*1[^{}]*?\\}", System.Text.RegularExpressions.RegexOptions.Singleline);
            foreach (System.Text.RegularExpressions.Match m in entries.Matches(notif))
            {
                string origin = m.Groups[1].Value;
                if (string.IsNullOrEmpty(origin)) continue;
                string host = ExtractHost(origin);
                if (string.IsNullOrEmpty(host)) continue;
                RiskLevel risk = LooksLikeScareware(host) ? RiskLevel.High : RiskLevel.Medium;
                var f = new ScanFinding
                {
                    Kind = FindingKind.BrowserPushSubscription,
                    Risk = risk,
                    Title = browserName + ": " + host,
                    Description = risk == RiskLevel.High ? I18n.T("f_push_scare") : I18n.T("f_push_normal"),
                    Location = prefsPath,
                    Evidence = origin,
                };
                f.Payload["browser"] = browserName;
                f.Payload["prefs"] = prefsPath;
                f.Payload["origin"] = origin;
                ctx.Add(f);
            }
        }

        /// <summary>
        /// Hints are checked first against the lowercased host. Otherwise the label before the
        /// first dot decides: ab12cd.example has a six-character label with two digits and no
        /// hyphen, so it is High, while news.example has a label that is too short. A host with no
        /// dot, or starting with one, skips this test.
        /// </summary>
        static bool LooksLikeScareware(string host)
        {
            string h = host.ToLowerInvariant();
            foreach (string kw in Rules.Current.ScarewareHints) { if (!string.IsNullOrEmpty(kw) && h.Contains(kw)) return true; }
            /* Random-looking first label: 5-10 chars, at least two digits, no hyphen */
            if (h.Length > 0 && h.IndexOf('.') > 0)
            {
                string firstLabel = h.Substring(0, h.IndexOf('.'));
                if (firstLabel.Length >= 5 && firstLabel.Length <= 10 && CountDigits(firstLabel) >= 2 && !firstLabel.Contains("-")) return true;
            }
            return false;
        }

        static int CountDigits(string s) { int n = 0; foreach (char c in s) { if (char.IsDigit(c)) n++; } return n; }

        static string ExtractHost(string pattern)
        {
            try
            {
                string p = pattern.Trim();
                if (p.StartsWith("[*.]")) p = p.Substring(4);
                int comma = p.IndexOf(',');
                if (comma > 0) p = p.Substring(0, comma);
                if (p.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) p = p.Substring(8);
                if (p.StartsWith("http://", StringComparison.OrdinalIgnoreCase)) p = p.Substring(7);
                int colon = p.IndexOf(':'); if (colon > 0) p = p.Substring(0, colon);
                int slash = p.IndexOf('/'); if (slash > 0) p = p.Substring(0, slash);
                return p;
            }
            catch { return pattern; }
        }

        /* Pulls a JSON object body (inclusive braces) starting after a given key. */
        static string ExtractObject(string body, string key)
        {
            // Counts brace depth from the first { after the key and returns at the brace that
            // brings the depth back to zero. For "notifications":{"a":{"setting":1}} the depth
            // runs 1, 2, 1, 0, and the whole outer object, braces included, is returned. Null
            // means the key, an opening brace or a balancing close was not found.
            int start = body.IndexOf(key, StringComparison.Ordinal);
            if (start < 0) return null;
            int open = body.IndexOf('{', start);
            if (open < 0) return null;
            int depth = 0;
            for (int i = open; i < body.Length; i++)
            {
                char c = body[i];
                if (c == '{') depth++;
                else if (c == '}')
                {
                    depth--;
                    if (depth == 0) return body.Substring(open, i - open + 1);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns an empty sequence when the enumeration call throws.
        /// </summary>
        static IEnumerable<string> SafeEnumerateDirectories(string path)
        {
            try { return Directory.EnumerateDirectories(path); }
            catch { return new string[0]; }
        }
    }
}
