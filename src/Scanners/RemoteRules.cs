using System;
using System.Net.Http;
using System.Threading.Tasks;
namespace QuaviTec.Scanners
{
    /// <summary>
    /// Downloads the current rules from the maker's server, beside the update manifest. The
    /// address can be changed through the settings key "RulesUrl".
    /// </summary>
    public static class RemoteRules
    {
        private const string DefaultUrl = "https://www.elnelia.com/updates/power-eraser-rules.json";

        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>
        /// Replaces Rules.Current only when the download and the parse both succeed. A failure
        /// throws and leaves the rules in force as they were.
        /// </summary>
        public static async Task LoadAsync()
        {
            string json = await Http.GetStringAsync(IsuSettings.Get("RulesUrl", DefaultUrl)).ConfigureAwait(false);
            Rules.Current = Rules.Parse(json);
        }
    }
}
