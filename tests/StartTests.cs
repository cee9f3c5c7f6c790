/*
 * Opens the compiled WPF resources of the program assembly and checks that both the light and the
 * dark theme dictionaries are present as BAML entries.
 */
using System.Collections;
using System.Linq;
using System.Resources;
using QuaviTec.Scanners;
using Xunit;

namespace QuaviTec.Tests
{
    public class StartTests
    {
        [Fact]
        public void BothThemeDictionariesAreCompiledIntoTheProgram()
        {
            var assembly = typeof(ScanFinding).Assembly;
            using (var reader = new ResourceReader(assembly.GetManifestResourceStream("QuaviTec.g.resources")))
            {
                var names = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToList();
                Assert.Contains("theme.light.baml", names);
                Assert.Contains("theme.dark.baml", names);
            }
        }
    }
}
