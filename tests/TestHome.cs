using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The program keeps its state in static classes and finds its folders through the environment,
// so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuaviTec.Tests
{
    /// <summary>
    /// Points the home, data and temp folders at a fresh temporary folder before any test runs,
    /// so the program's settings, quarantine and report land there.
    /// </summary>
    internal static class TestHome
    {
        public static string Root { get; private set; }
        public static string LocalAppData { get; private set; }

        [ModuleInitializer]
        internal static void Init()
        {
            Root = Path.Combine(Path.GetTempPath(), "quavitec-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("HOME", Root);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            Environment.SetEnvironmentVariable("TEMP", Path.Combine(Root, "tmp"));
            Environment.SetEnvironmentVariable("TMP", Path.Combine(Root, "tmp"));
            Directory.CreateDirectory(Path.Combine(Root, "tmp"));
            Directory.CreateDirectory(Path.Combine(Root, ".config"));
            Directory.CreateDirectory(Path.Combine(Root, "Documents"));
            Directory.CreateDirectory(Path.Combine(Root, ".local", "share"));
            LocalAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(Root, true); } catch { } };
        }

        /// <summary>Writes a Chromium profile "Default" with the given Preferences; returns its folder.</summary>
        public static string ChromiumProfile(string userDataFolder, string preferences)
        {
            string profile = Path.Combine(LocalAppData, userDataFolder, "Default");
            Directory.CreateDirectory(profile);
            File.WriteAllText(Path.Combine(profile, "Preferences"), preferences);
            return profile;
        }

        /// <summary>Writes a file and returns its path.</summary>
        public static string WriteFile(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>A complete rules file in the format the program downloads.</summary>
        public static string RulesJson(string version, string authKey = "", string scarewareHint = "")
        {
            return "{\"version\":\"" + version + "\",\"malwarebazaar_auth_key\":\"" + authKey + "\"," +
                   "\"scareware_hints\":[\"" + scarewareHint + "\"],\"hijack_hints\":[],\"bad_extension_ids\":[]," +
                   "\"pup_substrings\":[],\"remote_tools\":[],\"whitelist\":[],\"excluded_folders\":[\"QuaviTec\"]}";
        }
    }
}
