/*
 * Moves files into a per-session folder under the user's local application data and appends
 * timestamped lines to a log in that folder. EnsureSession creates the folder lazily and is called
 * by both MoveFile and WriteNote. CurrentSession is therefore static state shared by every caller
 * for the lifetime of the process.
 */
using System;
using System.IO;

namespace QuaviTec.Remediation
{
    /// <summary>
    /// Isolated quarantine directory — files are MOVED here (never deleted) so the user can restore them.
    /// Each scan session gets its own timestamp folder with a plain-text session log.
    /// </summary>
    public static class Quarantine
    {
        public static string Root => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "QuaviTec", "Quarantine");

        /// <summary>Current session folder (created on first use).</summary>
        public static string CurrentSession { get; private set; }

        public static string EnsureSession()
        {
            // The folder is reused while it still exists; if it was removed, a fresh timestamped
            // one is made. A session started within the same second as an earlier one gets the
            // same name, and CreateDirectory simply reuses that folder.
            if (!string.IsNullOrEmpty(CurrentSession) && Directory.Exists(CurrentSession))
                return CurrentSession;
            var stamp = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss");
            CurrentSession = Path.Combine(Root, stamp);
            Directory.CreateDirectory(CurrentSession);
            return CurrentSession;
        }

        /// <summary>
        /// Move a file into the current session. Returns the new (quarantined) path.
        /// </summary>
        public static string MoveFile(string sourcePath)
        {
            EnsureSession();
            var fileName = Path.GetFileName(sourcePath);
            var dest     = Path.Combine(CurrentSession, fileName);
            // Avoid collisions when the same filename shows up twice.
            int n = 1;
            // Suffixes count up from 1 until a free name is found: a second "a.dll" becomes
            // "a_1.dll", a third "a_2.dll".
            while (File.Exists(dest))
            {
                var baseName = Path.GetFileNameWithoutExtension(fileName);
                var ext      = Path.GetExtension(fileName);
                dest = Path.Combine(CurrentSession, $"{baseName}_{n}{ext}");
                n++;
            }
            // A missing or locked source makes File.Move throw to the caller, unlike the attribute
            // step below, whose failure is ignored.
            File.Move(sourcePath, dest);
            try
            {
                // Mark the quarantined copy read-only (clears System/Hidden).
                File.SetAttributes(dest, FileAttributes.ReadOnly);
            }
            catch { }
            return dest;
        }

        public static void WriteNote(string line)
        {
            try
            {
                EnsureSession();
                var logPath = Path.Combine(CurrentSession, "_session.log");
                File.AppendAllText(logPath, $"{DateTime.Now:HH:mm:ss}  {line}{Environment.NewLine}");
            }
            catch { /* best effort */ }
        }
    }
}
