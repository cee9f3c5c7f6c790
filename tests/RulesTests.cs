/*
 * Checks the remote rule set: a rules file served over HTTP replaces the current rules, and a
 * scanner then acts on a word taken from them, while a malformed file or an address with no server
 * behind it leaves the current rule object untouched. Rules.Current is static state shared by all
 * tests, so each test either puts back or compares against the instance it saw first. A third test
 * checks that the executable scanner skips the quarantine root.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using QuaviTec.Remediation;
using QuaviTec.Scanners;
using QuaviTec.Stubs;
using Xunit;

namespace QuaviTec.Tests
{
    public class RulesTests
    {
        [Fact]
        public async Task LoadAsyncReplacesTheRulesAndTheScannersActOnThem()
        {
            // The allowed origin contains the same word that is passed to RulesJson below, which
            // ties the expected finding to the loaded rules.
            TestHome.ChromiumProfile(@"Vivaldi\User Data",
                "{\"profile\":{\"content_settings\":{\"exceptions\":{\"notifications\":{" +
                "\"https://zebrafish.example:443,*\":{\"setting\":1}}}}}}");
            string file = TestHome.WriteFile(Path.Combine(TestHome.Root, "rules-new.json"), TestHome.RulesJson("test-2", "", "zebrafish"));
            // Kept so that finally can put it back, and later tests see the rules they started
            // with.
            Rules before = Rules.Current;
            try
            {
                using (var server = new RulesServer(file))
                {
                    // LoadAsync takes its address from the RulesUrl setting; the server lives only
                    // inside this using block, so loading must finish here.
                    IsuSettings.Set("RulesUrl", server.Url + "rules.json");
                    await RemoteRules.LoadAsync();
                }
                Assert.Equal("test-2", Rules.Current.Version);
                var ctx = new ScanContext();
                new BrowserPushScanner().Run(ctx);
                Assert.Equal(RiskLevel.High, ctx.Findings.Single(f => f.Title == "Vivaldi: zebrafish.example").Risk);
            }
            finally { Rules.Current = before; }
        }

        [Fact]
        public async Task AnUnreachableServerOrABrokenFileKeepsTheRules()
        {
            Rules before = Rules.Current;
            // The text stops after the first member, so it is not valid JSON.
            string broken = TestHome.WriteFile(Path.Combine(TestHome.Root, "rules-broken.json"), "{\"version\":\"x\",");
            using (var server = new RulesServer(broken))
            {
                IsuSettings.Set("RulesUrl", server.Url);
                // The server answers here, but its body cannot be read as rules; any exception
                // type is accepted, and afterwards the very same Rules instance must still be
                // current.
                await Assert.ThrowsAnyAsync<Exception>(RemoteRules.LoadAsync);
                Assert.Same(before, Rules.Current);
            }
            // The server is gone now, so nothing answers at its address.
            await Assert.ThrowsAsync<HttpRequestException>(RemoteRules.LoadAsync);
            Assert.Same(before, Rules.Current);
        }

        [Fact]
        public void TheQuarantineFolderIsNotScannedButTheSameFileElsewhereIs()
        {
            ElneliaWhitelist.Refresh();
            // Both copies have the same name and content, so their folder is the only difference
            // the scanner can act on.
            string quarantined = TestHome.WriteFile(Path.Combine(Quarantine.Root, "2026-01-01_00-00-00", "dropper.exe"), "MZ");
            string elsewhere = TestHome.WriteFile(Path.Combine(TestHome.LocalAppData, "Elsewhere", "dropper.exe"), "MZ");
            var ctx = new ScanContext();
            new SuspiciousExeScanner().Run(ctx);
            var paths = ctx.Findings.Select(f => f.Location).ToList();
            Assert.Contains(elsewhere, paths);
            Assert.DoesNotContain(quarantined, paths);
        }
    }
}
