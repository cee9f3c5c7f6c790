using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
namespace QuaviTec.Scanners
{
    /// <summary>
    /// Known-good program paths and folders that the scanners skip, taken from Rules.Current.
    /// A pattern may hold %VARIABLES% and * or ? wildcards; one without a folder part is matched
    /// against the file name alone. Matching ignores case, as Windows paths do.
    /// </summary>
    public static class ElneliaWhitelist
    {
        private static List<Regex> _paths = new List<Regex>();
        private static List<Regex> _names = new List<Regex>();
        private static HashSet<string> _folders = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Filled from the built-in rules, so the scanners can use it before the first Refresh.
        /// </summary>
        static ElneliaWhitelist() { Refresh(); }

        /// <summary>Takes the whitelist from Rules.Current; called after the rules are loaded.</summary>
        public static void Refresh()
        {
            Rules rules = Rules.Current;
            var paths = new List<Regex>();
            var names = new List<Regex>();
            foreach (string entry in rules.Whitelist)
            {
                if (string.IsNullOrEmpty(entry)) continue;
                string pattern = Environment.ExpandEnvironmentVariables(entry);
                var rx = new Regex("^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$",
                                   RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                if (pattern.IndexOf('\\') >= 0 || pattern.IndexOf('/') >= 0) paths.Add(rx);
                else names.Add(rx);
            }
            _paths = paths;
            _names = names;
            _folders = new HashSet<string>(rules.ExcludedFolders, StringComparer.OrdinalIgnoreCase);
        }

        public static bool IsWhitelisted(string path)
        {
            if (string.IsNullOrEmpty(path)) return false;
            string name = Path.GetFileName(path);
            return _paths.Any(rx => rx.IsMatch(path)) || _names.Any(rx => rx.IsMatch(name));
        }

        public static bool IsExcludedFolderName(string name)
        {
            return !string.IsNullOrEmpty(name) && _folders.Contains(name);
        }
    }
}
