using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
namespace QuaviTec.Scanners
{
    /// <summary>
    /// The rule set the scanners work from. Until RemoteRules brings newer ones, Current holds the
    /// built-in rules from rules.json, which ships inside the program in the same format the
    /// server sends. Hints and substrings are lower-case, because the scanners lower-case what
    /// they compare.
    /// </summary>
    public sealed class Rules
    {
        public sealed class RemoteTool
        {
            public string Name = "";
            /// <summary>Folders or files that show the tool is on disk; may hold %VARIABLES%.</summary>
            public List<string> Paths = new List<string>();
            public List<string> UninstallSubstrings = new List<string>();
        }

        public string Version { get; private set; } = "";
        /// <summary>Empty when the rules bring no key; the hash lookup is then off.</summary>
        public string MalwareBazaarAuthKey { get; private set; } = "";
        public List<string> ScarewareHints { get; private set; } = new List<string>();
        public HashSet<string> BadExtensionIds { get; private set; } = new HashSet<string>();
        public List<string> HijackHints { get; private set; } = new List<string>();
        public List<string> PupSubstrings { get; private set; } = new List<string>();
        public List<RemoteTool> RemoteTools { get; private set; } = new List<RemoteTool>();
        /// <summary>Known-good program paths for ElneliaWhitelist; may hold %VARIABLES% and *.</summary>
        public List<string> Whitelist { get; private set; } = new List<string>();
        /// <summary>Folder names that SuspiciousExeScanner skips with their subtree.</summary>
        public List<string> ExcludedFolders { get; private set; } = new List<string>();

        /// <summary>
        /// Replaced as a whole, never edited, so a scanner that holds the old set keeps a
        /// consistent one.
        /// </summary>
        public static Rules Current { get; internal set; } = Parse(ReadBuiltIn());

        private static string ReadBuiltIn()
        {
            using (Stream s = typeof(Rules).Assembly.GetManifestResourceStream("QuaviTec.Scanners.rules.json"))
            using (var reader = new StreamReader(s))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// Reads a rules file. Broken JSON or a missing entry throws, so a bad download never
        /// replaces the rules in force.
        /// </summary>
        public static Rules Parse(string json)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement root = doc.RootElement;
                return new Rules
                {
                    Version = root.GetProperty("version").GetString(),
                    MalwareBazaarAuthKey = root.GetProperty("malwarebazaar_auth_key").GetString(),
                    ScarewareHints = Strings(root, "scareware_hints"),
                    BadExtensionIds = new HashSet<string>(Strings(root, "bad_extension_ids")),
                    HijackHints = Strings(root, "hijack_hints"),
                    PupSubstrings = Strings(root, "pup_substrings"),
                    RemoteTools = root.GetProperty("remote_tools").EnumerateArray().Select(t => new RemoteTool
                    {
                        Name = t.GetProperty("name").GetString(),
                        Paths = Strings(t, "paths"),
                        UninstallSubstrings = Strings(t, "uninstall_substrings"),
                    }).ToList(),
                    Whitelist = Strings(root, "whitelist"),
                    ExcludedFolders = Strings(root, "excluded_folders"),
                };
            }
        }

        private static List<string> Strings(JsonElement parent, string name)
        {
            return parent.GetProperty(name).EnumerateArray().Select(e => e.GetString()).ToList();
        }
    }
}
