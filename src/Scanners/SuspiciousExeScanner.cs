using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QuaviTec.Scanners
{
    /// <summary>
    /// Sucht nach EXE-, SCR-, COM- und DLL-Dateien in typischen Verstecken: in den Temp-Ordnern,
    /// im Lokalen Anwendungsdaten- und im Roaming-Ordner. Ältere Programme als
    /// dreißig Tage werden ignoriert, sonst meldet der Aufruf auch jedes Firmenprogramm, das
    /// die Person seit einem Jahr nutzt.
    ///
    /// Die Signatur wird geprüft (Signature). Eine signierte Datei wird nicht
    /// gemeldet, selbst wenn sie im Temporär-Ordner liegt: ein per-Benutzer installierter
    /// Client wie OneDrive lädt sich sein Installationsprogramm tatsächlich dort herunter.
    /// Zudem wird eine DLL nur dann gemeldet, wenn sie im Temporär-Ordner liegt, nicht
    /// überall unter Anwendungsdaten (Spotify, Adobe, Discord laden das dort legitim).
    /// </summary>
    public sealed class SuspiciousExeScanner : IScanner
    {
        private static readonly TimeSpan MaxAge = TimeSpan.FromDays(30);
        /// <summary>
        /// Depth 0 is the root folder, so files are checked in the root and up to three folder
        /// levels below it.
        /// </summary>
        private const int MaxDepth = 3; // for directories below %TEMP% etc., depth limits

        private HashSet<string> _seenPaths;

        public string Name { get { return I18n.T("sc_exe"); } }

        public void Run(ScanContext ctx)
        {
            // A new set on every Run, so a repeated scan reports the same files again.
            _seenPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var roots = new List<string>();
            roots.Add(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Temp"));
            roots.Add(Environment.GetEnvironmentVariable("TEMP"));
            roots.Add(Environment.GetEnvironmentVariable("TMP"));
            roots.Add(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            roots.Add(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));

            // Nur vorhandene Verzeichnisse, jedes höchstens einmal.
            var existing = new List<string>();
            foreach (var r in roots)
            {
                if (string.IsNullOrEmpty(r)) continue;
                string full;
                try { full = Path.GetFullPath(r).TrimEnd('\\'); } catch { continue; }
                if (Directory.Exists(full) && !existing.Any(x => string.Equals(x, full, StringComparison.OrdinalIgnoreCase)))
                    existing.Add(full);
            }
            // Sorting by length puts parent folders before their children. The dedup loop below
            // needs this to skip nested roots.
            existing.Sort((a, b) => a.Length.CompareTo(b.Length));
            _tempRoots = new List<string>();
            // Indexes 0 to 2 must stay the three temp locations added first. Reordering the roots
            // list changes where DLLs are reported.
            foreach (var t in new[] { roots[0], roots[1], roots[2] })
            {
                if (!string.IsNullOrEmpty(t))
                { try { _tempRoots.Add(Path.GetFullPath(t).TrimEnd('\\')); } catch { } }
            }

            // Überflüssige Durchläufe vermeiden: liegt ein Ordner unter einem bereits
            // durchsuchten (etwa %LOCALAPPDATA%\Temp unter %LOCALAPPDATA%), wird er übersprungen.
            var dedup = new List<string>();
            foreach (var r in existing)
            {
                // The trailing backslash keeps a sibling such as "...\\Temp2" from counting as
                // lying under "...\\Temp".
                if (dedup.Any(p => r.StartsWith(p + "\\", StringComparison.OrdinalIgnoreCase))) continue;
                dedup.Add(r);
                ctx.Report(I18n.T("rep_exe", r));
                ScanRecursive(ctx, r, 0);
            }
        }

        private List<string> _tempRoots = new List<string>();

        private bool InTemp(string file)
        {
            foreach (var t in _tempRoots)
                if (file.StartsWith(t + "\\", StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        private void ScanRecursive(ScanContext ctx, string dir, int depth)
        {
            if (ctx.Cancel.IsCancellationRequested) return;
            if (depth > MaxDepth) return;

            // Excluded folder names are pruned with their whole subtree, and the root itself is
            // tested too.
            if (ElneliaWhitelist.IsExcludedFolderName(Path.GetFileName(dir))) return;

            string[] files;
            try { files = Directory.GetFiles(dir); } catch { return; }
            foreach (var file in files)
            {
                if (ctx.Cancel.IsCancellationRequested) return;
                var ext = Path.GetExtension(file).ToLowerInvariant();
                if (ext != ".exe" && ext != ".scr" && ext != ".com" && ext != ".dll") continue;

                // DLLs below the application data folders are normal (Chrome, Edge, Office
                // all park code there). We only flag them inside a temp folder.
                if (ext == ".dll" && !InTemp(file)) continue;

                FileInfo fi;
                try { fi = new FileInfo(file); } catch { continue; }
                // Alte Programme sind im Temp-Ordner keine Seltenheit (zum Beispiel
                // Installer-Reste). Daher ignorieren wir alles ab dreißig Tagen, damit der
                // Bericht nicht in falschen Positiven untergeht.
                var age = DateTime.Now - fi.CreationTime;
                if (age > MaxAge) continue;

                // Eine signierte Datei ist nicht unserer Anzeige würdig.
                if (Signature.IsTrusted(file)) continue;
                // Auf der Whitelist stehende Programme werden ebenfalls nicht angezeigt.
                if (ElneliaWhitelist.IsWhitelisted(file)) continue;

                // The root folders are nested, so the same file could be reached twice. The set
                // keeps it to one finding.
                if (_seenPaths != null && !_seenPaths.Add(file)) continue; // eine Datei höchstens einmal

                var f = new ScanFinding
                {
                    Kind = FindingKind.SuspiciousExe,
                    Risk = RiskLevel.High,
                    Title = I18n.T("f_exe_title", ext.TrimStart('.').ToUpperInvariant(), Path.GetFileName(file)),
                    Description = I18n.T("f_exe_desc", (int)age.TotalDays),
                    Location = file,
                    Evidence = I18n.T("f_exe_evidence", fi.Length, fi.CreationTime.ToString("yyyy-MM-dd HH:mm"))
                };
                f.Payload["path"] = file;
                // This asks a later step to add a hash. The scanner itself computes none.
                f.Payload["enrich_hash"] = "1";
                ctx.Add(f);
            }

            string[] dirs;
            try { dirs = Directory.GetDirectories(dir); } catch { return; }
            // Folders that cannot be listed are skipped silently, and so are their children.
            foreach (var d in dirs) ScanRecursive(ctx, d, depth + 1);
        }
    }
}
