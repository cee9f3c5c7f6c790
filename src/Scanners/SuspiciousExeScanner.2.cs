/*
 * Looks for recently created, unsigned executables and DLLs in the user's temp and AppData folders
 * and reports each one as a High finding. Run builds a list of root folders and drops duplicates
 * and roots nested inside another root. It then walks each remaining root to a limited depth with
 * ScanRecursive. A file is reported only if it passes every filter in turn: a matching extension,
 * creation within MaxAge, failing IsSigned, not whitelisted, and not yet reported. _seenPaths is
 * shared by all roots of one Run and is recreated when Run starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace QuaviTec.Scanners
{
    /// <summary>
    /// Sucht nach unsignierten EXE/SCR/COM/DLL in typischen User-Schreib-Bereichen.
    /// KEIN Hash-Lookup (Offline), nur Authenticode-Check + Whitelist + Alter-Heuristik.
    /// </summary>
    public sealed class SuspiciousExeScanner : IScanner
    {
        // Wir gehen rekursiv bis max. 3 Ebenen rein (ausgeschlossene Ordner werden übersprungen)
        private const int MaxDepth = 3;
        /// <summary>
        /// Files created more than 30 days ago are skipped; the age is measured from the local
        /// creation time.
        /// </summary>
        private static readonly TimeSpan MaxAge = TimeSpan.FromDays(30);

        // Deduplizierung bereits gemeldeter Pfade
        private HashSet<string> _seenPaths;

        public string Name { get { return "Verdächtige EXEs in Temp / AppData"; } }

        public void Run(ScanContext ctx)
        {
            // Recreated for each run, so a second scan reports the same files again instead of
            // treating them as already seen.
            _seenPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            var roots = new List<string>();
            roots.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp"));
            roots.Add(Environment.GetEnvironmentVariable("TEMP"));
            roots.Add(Environment.GetEnvironmentVariable("TMP"));
            roots.Add(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            roots.Add(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

            // Doppelte Roots entfernen (z. B. wenn %TEMP% auf AppData\Local\Temp zeigt)
            var unique = new List<string>();
            foreach (var r in roots)
            {
                // An unset TEMP or TMP variable gives null and is skipped; a GetFullPath failure
                // skips only that root.
                if (string.IsNullOrEmpty(r)) continue;
                string full;
                try { full = Path.GetFullPath(r).TrimEnd('\\'); }
                catch { continue; }
                if (!Directory.Exists(full)) continue;
                if (unique.Any(x => string.Equals(x, full, StringComparison.OrdinalIgnoreCase))) continue;
                unique.Add(full);
            }
            // Sorting by length puts a parent folder before any folder inside it, which the
            // collapse step below depends on.
            unique.Sort((a, b) => a.Length.CompareTo(b.Length));

            // Deckungsgleiche Roots nur einmal scannen (AppData\Local) — Temp ist Teil davon
            var collapsed = new List<string>();
            foreach (var r in unique)
            {
                // Example: once …\AppData\Local is kept, …\AppData\Local\Temp starts with it plus
                // a backslash and is skipped, because the walk of Local reaches Temp at depth 1.
                // The backslash keeps a sibling such as …\Local2 from counting as nested.
                if (collapsed.Any(c => r.StartsWith(c + "\\", StringComparison.OrdinalIgnoreCase)))
                    continue;
                collapsed.Add(r);
                ctx.Report("Scanne " + r + " …");
                ScanRecursive(ctx, r, 0);
            }
        }

        private void ScanRecursive(ScanContext ctx, string dir, int depth)
        {
            if (ctx.Cancel.IsCancellationRequested) return;
            // The root is depth 0, so folders down to depth 3 are read, four levels in all.
            if (depth > MaxDepth) return;
            // The excluded-name test also applies to the root's own name, and an excluded name
            // ends the whole subtree below it.
            if (ElneliaWhitelist.IsExcludedFolderName(Path.GetFileName(dir))) return;

            string[] files;
            try { files = Directory.GetFiles(dir); }
            catch { return; }   // typischerweise DirectoryNotFound/UnauthorizedAccess

            foreach (var path in files)
            {
                if (ctx.Cancel.IsCancellationRequested) return;
                var ext = Path.GetExtension(path).ToLowerInvariant();
                // The lowercase step above makes the extension test case-insensitive; all other
                // files are passed over without being opened.
                if (ext != ".exe" && ext != ".scr" && ext != ".com" && ext != ".dll") continue;

                FileInfo fi;
                try { fi = new FileInfo(path); }
                catch { continue; }

                // Alter-Limit: ältere Dateien lassen wir außen vor
                var age = DateTime.Now - fi.CreationTime;
                // Age is checked before the signature, so files older than MaxAge are never opened
                // for a signature check.
                if (age > MaxAge) continue;

                if (IsSigned(path)) continue;
                if (ElneliaWhitelist.IsWhitelisted(path)) continue;

                // HashSet.Add returns false for a path already reported (compared
                // case-insensitively), so a file reached twice yields one finding.
                if (_seenPaths != null && !_seenPaths.Add(path)) continue;

                // (int)age.TotalDays truncates, so a file created 36 hours ago is described as 1
                // day old.
                var f = new ScanFinding
                {
                    Kind = FindingKind.SuspiciousExe,
                    Risk = RiskLevel.High,
                    Title = "Unsigniertes " + ext.TrimStart('.').ToUpperInvariant()
                          + ": " + System.IO.Path.GetFileName(path),
                    Description = "Ohne Code-Signatur in einem User-Schreib-Bereich, erstellt vor "
                                + ((int)age.TotalDays) + " Tagen. Häufiges Stage-1-Muster für Malware.",
                    Location = path,
                    Evidence = "Größe: " + fi.Length + " B  •  Erstellt: " + fi.CreationTime.ToString("yyyy-MM-dd HH:mm")
                };
                f.Payload["path"] = path;
                f.Payload["enrich_hash"] = "1";
                ctx.Add(f);
            }

            string[] dirs;
            // Subfolders are walked only after all files of this folder; if listing them fails,
            // the files already reported stay reported.
            try { dirs = Directory.GetDirectories(dir); }
            catch { return; }

            foreach (var d in dirs)
                ScanRecursive(ctx, d, depth + 1);
        }

        /// <summary>
        /// The Authenticode signature and its certificate chain must verify; a certificate that
        /// can merely be read from the file is not enough.
        /// </summary>
        private static bool IsSigned(string path)
        {
            // Any exception, including the one CreateFromSignedFile throws for a file without a
            // signature, counts as not signed, so such a file goes on to be reported.
            try
            {
                using (var cert = X509Certificate.CreateFromSignedFile(path))
                    return cert != null && !string.IsNullOrEmpty(cert.Subject) && Signature.IsTrusted(path);
            }
            catch { return false; }
        }
    }
}
