/*
 * Checks the Il8n translation store and TextTranslator components against two small locale files
 * written beside the test assembly. Locales writes the files before each test and deletes them
 * afterwards. NewRun calls Il8n's static initializer again, so it reloads the files and the saved
 * locale as a fresh run would.
 */
using System;
using System.IO;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Traces.Tests
{
    /// <summary>Two test locales beside the shipped one, and a new run of the program for Il8n, whose
    /// static constructor otherwise runs once per process.</summary>
    static class Locales
    {
        static string file(string name) => Path.Combine(AppContext.BaseDirectory, "Resources", "Locales", name + ".json");

        internal static void Write()
        {
            // Each file holds a title key whose text names its locale, plus an empty translation
            // under the key empty.
            foreach (var name in new[] { "xx-A", "xx-B" })
                File.WriteAllText(file(name), $"{{\"items\":[{{\"Key\":\"title\",\"Translation\":\"{name} title\"}},{{\"Key\":\"empty\",\"Translation\":\"\"}}]}}");
            NewRun();
        }

        internal static void Delete()
        {
            File.Delete(file("xx-A"));
            File.Delete(file("xx-B"));
        }

        internal static void NewRun()
        {
            // The dynamic method is attached to Il8n with visibility checks skipped. This lets it
            // call the type initializer directly, which C# code cannot otherwise invoke.
            var body = new DynamicMethod("newRun", null, null, typeof(Il8n), true);
            var il = body.GetILGenerator();
            il.Emit(OpCodes.Call, typeof(Il8n).TypeInitializer);
            il.Emit(OpCodes.Ret);
            body.Invoke(null, null);
        }
    }

    public class LocaleTests : EngineTest
    {
        public LocaleTests() => Locales.Write();

        public override void Dispose()
        {
            Locales.Delete();
            base.Dispose();
        }

        [Fact]
        public void TranslatorsShowTheChosenLocalesText()
        {
            // A translator with a key shows that key's text once a locale is chosen; one without a
            // key keeps its authored text.
            var title = Make<TextTranslator>("title", null, ("translationKey", "title"));
            var plain = Make<TextTranslator>("plain");
            plain.GetComponent<Text>().text = "authored";
            Il8n.ChangeLocale("xx-A");
            Frames(1);
            Assert.Equal("xx-A title", title.GetComponent<Text>().text);

            Il8n.ChangeLocale("xx-B");
            Assert.Equal(("xx-B title", "authored"), (title.GetComponent<Text>().text, plain.GetComponent<Text>().text));
            // A disabled translator keeps its old text through a locale change and catches up when
            // it is enabled again.
            title.enabled = false;
            Il8n.ChangeLocale("xx-A");
            Assert.Equal("xx-B title", title.GetComponent<Text>().text);
            title.enabled = true;
            Assert.Equal("xx-A title", title.GetComponent<Text>().text);
        }

        [Fact]
        public void LocaleIsSavedFallsBackToTheDefaultAndChangesOnce()
        {
            // The default en-GB is saved on first load and is expected to give no text for title.
            Assert.Equal("en-GB", PlayerPrefs.GetString("locale"));
            Assert.Null(Il8n.__("title"));
            int changes = 0;
            Action changed = () => changes++;
            Il8n.OnLocaleChanged += changed;
            // Choosing the current locale, or choosing the same one twice, is not a change, so
            // only the switch to xx-A is counted.
            Il8n.ChangeLocale("en-GB");
            Il8n.ChangeLocale("xx-A");
            Il8n.ChangeLocale("xx-A");
            Il8n.OnLocaleChanged -= changed;
            Assert.Equal(1, changes);
            // An empty translation reads as null, just like a missing key.
            Assert.Equal(("xx-A title", null, null), (Il8n.__("title"), Il8n.__("empty"), Il8n.__("missing")));

            // The chosen locale is expected to survive a reset and a reload of Il8n, so the saved
            // choice is read back.
            Engine.Reset();
            Locales.NewRun();
            Assert.Equal("xx-A title", Il8n.__("title"));
        }
    }
}
