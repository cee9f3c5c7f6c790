/*
 * Tests the settings store and the update helpers. IsuSettings keeps a private static _cache, and
 * the tests clear it by reflection so that the next Get reads the settings file again. One test
 * locks the file during that read, then checks that the failed read returns the default and that a
 * later Set still keeps the values stored before. The update tests fix how versions are compared
 * and which notes text a manifest returns for a language.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace QuaviTec.Tests
{
    public class SettingsAndUpdateTests
    {
        [Fact]
        public void SettingsKeepAValueWithAnEqualsSign()
        {
            IsuSettings.Set("TestValue", "a=b=c");
            // Drops the cache, so the value is read back from the settings file.
            typeof(IsuSettings).GetField("_cache", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Assert.Equal("a=b=c", IsuSettings.Get("TestValue", ""));
        }

        [Fact]
        public void AFailedReadOfTheSettingsFileDoesNotEraseTheStoredSettings()
        {
            FieldInfo cache = typeof(IsuSettings).GetField("_cache", BindingFlags.NonPublic | BindingFlags.Static);
            IsuSettings.Set("Lang", "de");
            cache.SetValue(null, null);
            // The settings file under roaming app data that the locked read targets.
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuaviTec", "settings.dat");
            // The file is held open by another reader's lock while the program first reads it.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
                Assert.Equal("", IsuSettings.Get("Lang", ""));
            // This Set must not write back an empty store; clearing the cache again shows Lang
            // survived on disk.
            IsuSettings.Set("Theme", "dark");
            cache.SetValue(null, null);
            Assert.Equal("de", IsuSettings.Get("Lang", ""));
        }

        [Fact]
        public void IsNewerComparesNumericallyWithoutThePreReleaseSuffix()
        {
            // Compared as numbers: 10 beats 9, though "1.10" sorts before "1.9" as text.
            Assert.True(AppUpdater.IsNewer("1.10", "1.9"));
            // With -beta.1 dropped, both sides are 1.4.0, so neither is newer.
            Assert.False(AppUpdater.IsNewer("1.4.0-beta.1", "1.4.0"));
            // A version that cannot be parsed is not reported as newer.
            Assert.False(AppUpdater.IsNewer("not-a-version", "1.0.0"));
        }

        [Fact]
        public void NotesForTakesTheLanguageThenEnglishThenThePlainNotes()
        {
            // fr is found in the JSON and it falls back to en, while de returns Notes even though
            // an en entry exists.
            var m = new AppUpdater.Manifest { Notes = "Deutsch", NotesI18nJson = "{\"en\":\"English\",\"fr\":\"Français\"}" };
            Assert.Equal("Français", m.NotesFor("fr"));
            Assert.Equal("English", m.NotesFor("it"));
            Assert.Equal("Deutsch", m.NotesFor("de"));
        }
    }
}
