/*
 * Checks three rules directly: how AutostartScanner rates an executable by its folder, that
 * ScheduledTaskScanner rejects a task path containing a double quote, and how I18n.T treats
 * unknown keys and numbered placeholders.
 */
using QuaviTec.Scanners;
using Xunit;

namespace QuaviTec.Tests
{
    public class ScannerRuleTests
    {
        [Fact]
        public void ClassifyPathRatesKnownGoodLowUserWritableHighAndTheRestMedium()
        {
            Assert.Equal(RiskLevel.Low, AutostartScanner.ClassifyPath(@"C:\Program Files\App\app.exe"));
            Assert.Equal(RiskLevel.Low, AutostartScanner.ClassifyPath(@"C:\Windows\System32\svc.exe"));
            Assert.Equal(RiskLevel.High, AutostartScanner.ClassifyPath(@"C:\Users\a\AppData\Roaming\x.exe"));
            Assert.Equal(RiskLevel.High, AutostartScanner.ClassifyPath(@"C:\Users\a\Downloads\x.exe"));
            Assert.Equal(RiskLevel.Medium, AutostartScanner.ClassifyPath(@"D:\Tools\x.exe"));
            // An empty path is rated Low, not Medium.
            Assert.Equal(RiskLevel.Low, AutostartScanner.ClassifyPath(""));
        }

        [Fact]
        public void TryDisableTaskRefusesATaskPathWithAQuote()
        {
            // The quote would end the path early on a command line, so the call must fail and
            // return this message.
            Assert.False(ScheduledTaskScanner.TryDisableTask("\\Evil\" /Delete /F \"x", out string error));
            Assert.Equal("Ungültiger Taskpfad.", error);
        }

        [Fact]
        public void TReturnsAnUnknownKeyAndFillsPlaceholders()
        {
            Assert.Equal("no_such_key", I18n.T("no_such_key"));
            // Placeholders are filled in order: summary with 1, 2, 3 must equal the raw text with
            // {0}, {1} and {2} replaced by hand.
            Assert.Equal(I18n.T("summary").Replace("{0}", "1").Replace("{1}", "2").Replace("{2}", "3"), I18n.T("summary", 1, 2, 3));
            Assert.Contains("{0}", I18n.T("results_count"));
        }
    }
}
