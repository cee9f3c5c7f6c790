/*
 * Runs three scanners over a prepared user home and checks the findings, then cleaning them, then
 * the HTML report. The home holds a browser profile with a notification-allowed origin, a custom
 * startup page and an installed extension, plus an executable under local app data. Each finding
 * carries a Payload dictionary that the Remediator reads, so the first test fixes the keys the
 * second test relies on. The cleaning test also adds a finding that needs admin rights and one of
 * an unknown kind; it expects both to be refused and every result, failed ones too, to be written
 * to the quarantine session log.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaviTec.Remediation;
using QuaviTec.Scanners;
using Xunit;

namespace QuaviTec.Tests
{
    public class ScanCleanReportTests
    {
        /// <summary>
        /// Matches the extension finding by its Evidence and names its folder in quarantine.
        /// </summary>
        private const string ExtensionId = "abcdefghijklmnopabcdefghijklmnop";

        /// <summary>
        /// A Chrome profile with an allowed scareware origin, a hijacked start page and an
        /// extension, and a fresh .exe under local app data; scanned as the main window scans.
        /// </summary>
        private static List<ScanFinding> ScanInfectedHome(out string prefs, out string exe)
        {
            // The session block holds the startup URL that the hijack finding reports as Evidence;
            // the extra last_modified member lets the cleaning test check that only setting is
            // changed.
            string profile = TestHome.ChromiumProfile(@"Google\Chrome\User Data",
                "{\"profile\":{\"content_settings\":{\"exceptions\":{\"notifications\":{" +
                "\"https://virus-alert.example:443,*\":{\"last_modified\":\"1\",\"setting\":1}}}}}," +
                "\"session\":{\"restore_on_startup\":4,\"startup_urls\":[\"http://mystart.example/?q=\"]}}");
            prefs = Path.Combine(profile, "Preferences");
            TestHome.WriteFile(Path.Combine(profile, "Extensions", ExtensionId, "1.0_0", "manifest.json"),
                "{\"name\":\"Coupon Helper\",\"description\":\"Finds coupons\"}");
            exe = TestHome.WriteFile(Path.Combine(TestHome.LocalAppData, "Updater", "update.exe"), "MZ");
            var ctx = new ScanContext();
            // Findings come in scanner order, so the exe finding is the last of the four picked in
            // the cleaning test and its result is Results[3].
            foreach (IScanner scanner in new IScanner[] { new BrowserPushScanner(), new BrowserExtensionScanner(), new SuspiciousExeScanner() })
                scanner.Run(ctx);
            return ctx.Findings;
        }

        [Fact]
        public void ScanReportsPushHijackExtensionAndFreshExe()
        {
            var findings = ScanInfectedHome(out string prefs, out string exe);

            // Single also fails if the origin is reported twice.
            var push = findings.Single(f => f.Kind == FindingKind.BrowserPushSubscription && f.Title == "Chrome: virus-alert.example");
            Assert.Equal(RiskLevel.High, push.Risk);
            // These Payload values point to the file and entry that the cleaning test finds
            // rewritten.
            Assert.Equal(prefs, push.Payload["prefs"]);
            Assert.Equal("https://virus-alert.example:443,*", push.Payload["origin"]);
            var hijack = findings.Single(f => f.Kind == FindingKind.BrowserHijack && f.Location == prefs);
            Assert.Equal(RiskLevel.High, hijack.Risk);
            Assert.Equal("http://mystart.example/?q=", hijack.Evidence);
            var ext = findings.Single(f => f.Kind == FindingKind.BrowserExtension && f.Evidence == ExtensionId);
            Assert.Equal("Chrome: Coupon Helper", ext.Title);
            Assert.Equal(RiskLevel.Info, ext.Risk);
            // The folder must exist, because cleaning is expected to move it into the quarantine
            // session.
            Assert.True(Directory.Exists(ext.Payload["ext_path"]));
            var file = findings.Single(f => f.Kind == FindingKind.SuspiciousExe && f.Location == exe);
            Assert.Equal(RiskLevel.High, file.Risk);
            Assert.Equal(exe, file.Payload["path"]);
            // Only the presence of enrich_hash is checked, not its value.
            Assert.True(file.Payload.ContainsKey("enrich_hash"));
        }

        [Fact]
        public void CleaningBlocksResetsAndQuarantinesAndRefusesWhatItCannotDo()
        {
            var findings = ScanInfectedHome(out string prefs, out string exe);
            // Selects the push and hijack findings (both located at prefs), the extension and the
            // exe: four in all.
            var picked = findings.Where(f => f.Location == prefs || f.Evidence == ExtensionId || f.Location == exe).ToList();
            Assert.Equal(4, picked.Count);
            // Expected to be refused with the r_need_admin message rather than acted on.
            var service = new ScanFinding { Kind = FindingKind.SuspiciousService, Title = "Service: evil", RequiresAdmin = true };
            service.Payload["service"] = "evil";
            // Casting 99 gives a kind that the Remediator has no action for.
            var strange = new ScanFinding { Kind = (FindingKind)99, Title = "strange" };
            var rem = new Remediator();
            // Results are appended in Apply order: 0 to 3 are the picked findings, 4 the service
            // and 5 the unknown kind.
            foreach (var f in picked.Concat(new[] { service, strange })) rem.Apply(f);

            Assert.All(rem.Results.Take(4), r => Assert.True(r.Success, r.Finding.Title + ": " + r.Message));
            string json = File.ReadAllText(prefs);
            // The origin entry stays, with last_modified intact, while setting goes from 1 to 2;
            // the startup URL list is emptied.
            Assert.Contains("\"https://virus-alert.example:443,*\":{\"last_modified\":\"1\",\"setting\":2}", json);
            Assert.Contains("\"startup_urls\":[]", json);
            Assert.DoesNotContain("mystart", json);
            // The extension folder lands in the current session under ext_ plus its id, the exe is
            // gone from its old place, and the exe's result message names the session folder.
            Assert.True(Directory.Exists(Path.Combine(Quarantine.CurrentSession, "ext_" + ExtensionId)));
            Assert.False(File.Exists(exe));
            Assert.Contains(Quarantine.CurrentSession, rem.Results[3].Message);

            Assert.False(rem.Results[4].Success);
            Assert.Equal(I18n.T("r_need_admin"), rem.Results[4].Message);
            Assert.False(rem.Results[5].Success);
            Assert.Equal(I18n.T("r_unknown_kind"), rem.Results[5].Message);
            // Every result is expected in the session log by the title of its finding.
            string log = File.ReadAllText(Path.Combine(Quarantine.CurrentSession, "_session.log"));
            Assert.All(rem.Results, r => Assert.Contains(r.Finding.Title, log));
        }

        [Fact]
        public void TheReportListsFindingsAndActionsEscaped()
        {
            // Title, location and message all hold markup characters that the report must turn
            // into entities.
            var finding = new ScanFinding { Kind = FindingKind.SuspiciousExe, Risk = RiskLevel.High, Title = "<b>Evil & Co</b>", Location = @"C:\x<y>.exe" };
            var action = new Remediator.ActionResult { Finding = finding, Success = false, Message = "denied <now>" };

            string html = File.ReadAllText(ReportWriter.SaveReport(new List<ScanFinding> { finding }, new List<Remediator.ActionResult> { action }));

            Assert.Contains("&lt;b&gt;Evil &amp; Co&lt;/b&gt;", html);
            Assert.Contains(@"C:\x&lt;y&gt;.exe", html);
            Assert.Contains("denied &lt;now&gt;", html);
            // The risk and failure labels come from I18n and appear as element text.
            Assert.Contains(">" + I18n.T("risk_high") + "<", html);
            Assert.Contains(">" + I18n.T("rep_fail") + "<", html);
            // The raw tag must not appear anywhere in the page.
            Assert.DoesNotContain("<b>Evil", html);
        }
    }
}
