using System;
using System.Collections.Generic;
using System.IO;

namespace QuaviTec
{
    /// <summary>
    /// Tiny key=value settings store in the roaming app data folder,
    /// cached after the first read.
    /// </summary>
    internal static class IsuSettings
    {
        private static readonly string DataDir =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuaviTec");
        private static readonly string FilePath = Path.Combine(DataDir, "settings.dat");

        private static Dictionary<string, string> _cache;

        private static Dictionary<string, string> Load()
        {
            if (_cache != null) return _cache;
            // The cache is built once the file has been read, so edits made to the file afterwards
            // are not seen.
            var map = new Dictionary<string, string>(StringComparer.Ordinal);
            try
            {
                // If the file cannot be read, the map stays empty and every Get returns its
                // fallback; the next call reads the file again.
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        // Splits at the first '=', so values may contain '='. Lines with no '=' or
                        // an empty key are dropped, and a later duplicate key wins.
                        int eq = line.IndexOf('=');
                        if (eq > 0) map[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                }
                _cache = map;
            }
            catch { }
            return map;
        }

        public static string Get(string key, string fallback = "")
        {
            string value;
            return Load().TryGetValue(key, out value) ? value : fallback;
        }

        public static void Set(string key, string value)
        {
            Dictionary<string, string> map = Load();
            // Null is stored as "". The whole map is rewritten on each call, and a failed write is
            // ignored, so the new value lasts only for this run.
            map[key] = value ?? "";
            // A map that could not be read from the file is neither kept nor written, so it cannot
            // replace the stored settings.
            if (map != _cache) return;
            try
            {
                Directory.CreateDirectory(DataDir);
                var lines = new List<string>();
                foreach (KeyValuePair<string, string> kv in map)
                    lines.Add(kv.Key + "=" + kv.Value);
                File.WriteAllLines(FilePath, lines);
            }
            catch { }
        }
    }
}
