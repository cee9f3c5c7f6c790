/*
 * Reads three window XAML files and requires every T_ key used in a DynamicResource reference to
 * have its own text in I18n.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace QuaviTec.Tests
{
    public class XamlTextTests
    {
        [Fact]
        public void EveryTextKeyTheWindowsNameExistsInI18n()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "src", "QuaviTec.csproj"))) dir = Path.GetDirectoryName(dir);
            foreach (string file in new[] { "MainWindow.xaml", "SettingsWindow.xaml", "DefenderScanDialog.xaml" })
            {
                string xaml = File.ReadAllText(Path.Combine(dir, "src", file));
                var keys = Regex.Matches(xaml, @"\{DynamicResource T_(\w+)\}").Select(m => m.Groups[1].Value).ToList();
                // Without a match the check below would pass trivially.
                Assert.NotEmpty(keys);
                // I18n.T returns an unknown key unchanged.
                Assert.All(keys, key => Assert.NotEqual(key, I18n.T(key)));
            }
        }
    }
}
